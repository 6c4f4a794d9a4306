// Stand-in of the host SDK: an instruction's arguments, in order and by parameter name.
using System.Collections.Generic;

namespace ABB.Robotics.RobotStudio.Stations
{
    public partial class RsInstructionArgumentCollection : List<RsInstructionArgument>
    {
        /// <summary>The argument of that parameter, or null.</summary>
        public RsInstructionArgument this[string name] => Find(a => a.Name == name);

        /// <summary>The argument of that parameter; false when the instruction has none.</summary>
        public bool TryGetInstructionArgument(string name, ref RsInstructionArgument argument)
        {
            RsInstructionArgument found = this[name];
            if (found == null) return false;
            argument = found;
            return true;
        }
    }
}

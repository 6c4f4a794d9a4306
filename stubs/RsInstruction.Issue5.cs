// Stand-in of the host SDK (issue 5): finding an instruction argument by name.
using System.Collections.Generic;
using System.Linq;

namespace ABB.Robotics.RobotStudio.Stations
{
    public static class RsInstructionArgumentsExtensions
    {
        /// <summary>The argument with this parameter name; false when the instruction has none.</summary>
        public static bool TryGetInstructionArgument(this List<RsInstructionArgument> arguments, string name, ref RsInstructionArgument argument)
        {
            argument = arguments.FirstOrDefault(a => a.Name == name);
            return argument != null;
        }
    }
}

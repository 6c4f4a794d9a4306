// Stand-in for the host SDK: the move instruction's arguments by parameter name, and the lookup
// of an instruction's argument by name.
using System.Collections.Generic;

namespace ABB.Robotics.RobotStudio.Stations
{
    public partial class RsMoveInstruction
    {
        public RsInstructionArgument GetToJointPosArgument() => GetArgumentByName("ToJointPos");
        public RsInstructionArgument GetToolArgument() => GetArgumentByName("Tool");
        public RsInstructionArgument GetWObjArgument() => GetArgumentByName("WObj");
    }

    public static partial class RsInstructionArgumentCollectionExtensions
    {
        public static bool TryGetInstructionArgument(this List<RsInstructionArgument> arguments, string name, ref RsInstructionArgument argument)
        {
            RsInstructionArgument found = arguments.Find(a => a.Name == name);
            if (found == null) return false;
            argument = found;
            return true;
        }
    }
}

// Stand-in for the host SDK: the move instruction's arguments by parameter name.

namespace ABB.Robotics.RobotStudio.Stations
{
    public partial class RsMoveInstruction
    {
        public RsInstructionArgument GetToJointPosArgument() => GetArgumentByName("ToJointPos");
        public RsInstructionArgument GetToolArgument() => GetArgumentByName("Tool");
        public RsInstructionArgument GetWObjArgument() => GetArgumentByName("WObj");
    }

}

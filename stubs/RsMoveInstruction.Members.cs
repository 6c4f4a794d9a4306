// Stand-in for the host SDK: the move instruction's arguments by parameter name.

namespace ABB.Robotics.RobotStudio.Stations
{
    public partial class RsMoveInstruction
    {
        public RsInstructionArgument GetToJointPosArgument() => InstructionArguments["ToJointPos"];
        public RsInstructionArgument GetToolArgument() => InstructionArguments["Tool"];
        public RsInstructionArgument GetWObjArgument() => InstructionArguments["WObj"];
    }

}

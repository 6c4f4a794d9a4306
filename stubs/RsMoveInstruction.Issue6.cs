// Stand-in of the host SDK (issue 6): the joint position argument of a move instruction.
namespace ABB.Robotics.RobotStudio.Stations
{
    public partial class RsMoveInstruction
    {
        public RsInstructionArgument GetToJointPosArgument() => GetArgumentByName("ToJointPos");
    }
}


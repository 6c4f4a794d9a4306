// Stand-in of the host SDK: a RAPID instruction that is not a move (ActUnit, DeactUnit, ...),
// named by its instruction name.
namespace ABB.Robotics.RobotStudio.Stations
{
    public partial class RsActionInstruction : RsInstruction
    {
    }
}

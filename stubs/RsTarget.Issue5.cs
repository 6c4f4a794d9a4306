// Stand-in of the host SDK (issue 5): the approach vector of a target.
namespace ABB.Robotics.RobotStudio.Stations
{
    public partial class RsTarget
    {
        public AxisDirection ApproachVector { get; set; } = AxisDirection.PlusZ;
    }
}

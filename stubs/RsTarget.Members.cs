// Stand-in of the host SDK's target: its approach vector and the frame it is drawn at in the
// station.
using ABB.Robotics.Math;

namespace ABB.Robotics.RobotStudio.Stations
{
    public partial class RsTarget
    {
        public AxisDirection ApproachVector { get; set; } = AxisDirection.PlusZ;

        public Transform ReferenceFrame { get; } = new Transform(() => Matrix4.Identity);
    }
}

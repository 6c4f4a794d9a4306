// Stand-in of the host SDK: the approach vector of a target.
// Stand-in for the host SDK: the frame a target is drawn at in the station (world), kept by the
// target apart from its robtarget's data.
using ABB.Robotics.Math;

namespace ABB.Robotics.RobotStudio.Stations
{
    public partial class RsTarget
    {
        public AxisDirection ApproachVector { get; set; } = AxisDirection.PlusZ;
    }
}

namespace ABB.Robotics.RobotStudio.Stations
{
    public partial class RsTarget
    {
        public Transform ReferenceFrame { get; } = new Transform(() => Matrix4.Identity);
    }
}

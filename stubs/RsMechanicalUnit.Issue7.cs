// Stand-in of the host SDK: the controller configuration's "base frame moved by" of a mechanical
// unit (a robot on a track has its base, and so its task frame, moved by the track's unit).
namespace ABB.Robotics.RobotStudio.Stations
{
    public partial class RsMechanicalUnit
    {
        /// <summary>The unit whose motion moves this unit's base frame, or null.</summary>
        public RsMechanicalUnit BaseFrameMovedBy { get; set; }
    }
}

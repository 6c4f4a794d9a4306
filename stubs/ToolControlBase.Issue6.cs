// Stand-in of the host SDK (issue 6): a tool window that works on the selection says so.
namespace ABB.Robotics.RobotStudio.Stations.Forms
{
    public partial class ToolControlBase
    {
        public bool NeedsSelection { get; set; }
    }
}

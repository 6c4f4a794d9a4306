// Stand-in of the host's tool window base: whether the tool works on the selection.
namespace ABB.Robotics.RobotStudio.Stations.Forms
{
    public partial class ToolControlBase
    {
        public bool NeedsSelection { get; set; }
    }
}

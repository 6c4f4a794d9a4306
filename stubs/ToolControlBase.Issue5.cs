// Stand-in of the host's tool-window framework (issue 5): whether a tool window needs a selection.
namespace ABB.Robotics.RobotStudio.Stations.Forms
{
    public partial class ToolControlBase
    {
        public bool NeedsSelection { get; set; }
    }
}

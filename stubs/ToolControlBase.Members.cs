// Stand-in of the host's tool-window framework: as with its commands, the host asks an open tool
// window whether it can be applied whenever the host is idle, and enables Create/Apply by it.
// Stand-in of the host SDK: a tool window that works on the selection says so.

namespace ABB.Robotics.RobotStudio.Stations.Forms
{
    public partial class ToolControlBase
    {
        /// <summary>The host's ask when it is idle.</summary>
        internal void OnHostIdle()
        {
            if (!IsDisposed) ValidateToolControlInternal();
        }
    }
}

namespace ABB.Robotics.RobotStudio.Stations.Forms
{
    public partial class ToolControlBase
    {
        public bool NeedsSelection { get; set; }
    }
}

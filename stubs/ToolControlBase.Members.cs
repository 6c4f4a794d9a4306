// Stand-in of the host's tool-window framework: Create/Apply enabled on idle, and the selection.

namespace ABB.Robotics.RobotStudio.Stations.Forms
{
    public partial class ToolControlBase
    {
        /// <summary>The host's ask when it is idle.</summary>
        internal void OnHostIdle()
        {
            if (!IsDisposed) ValidateToolControlInternal();
        }

        public bool NeedsSelection { get; set; }
    }
}

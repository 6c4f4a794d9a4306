// Stand-in of the host's cursors.
using System.Windows.Forms;

namespace ABB.Robotics.RobotStudio.Environment
{
    public static class CustomCursors
    {
        /// <summary>Shown where a pick is not allowed.</summary>
        public static Cursor Blocked => Cursors.No;
    }
}

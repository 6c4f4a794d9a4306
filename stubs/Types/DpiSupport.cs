// Stand-in for the host program's DPI helper: scales designer pixels (96 dpi) to the screen's dpi.
using System.Drawing;

namespace RobotStudio.API.Internal
{
    public static partial class DpiSupport
    {
        private static float Scale
        {
            get { using (Graphics g = Graphics.FromHwnd(System.IntPtr.Zero)) return g.DpiX / 96f; }
        }

        public static int Adjust(int pixels) => (int)System.Math.Round(pixels * Scale);

        public static Point Adjust(Point p) => new Point(Adjust(p.X), Adjust(p.Y));
    }
}

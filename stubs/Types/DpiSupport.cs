// Stand-in of the host's DPI helper: scales sizes laid out for 96 dpi to the screen's dpi.
using System.Drawing;

namespace RobotStudio.API.Internal
{
    public static class DpiSupport
    {
        private static double? _scale;

        private static double Scale
        {
            get
            {
                if (_scale == null)
                    using (Graphics g = Graphics.FromHwnd(System.IntPtr.Zero)) _scale = g.DpiX / 96.0;
                return _scale.Value;
            }
        }

        public static int Adjust(int value) => (int)System.Math.Round(value * Scale);
        public static Point Adjust(Point point) => new Point(Adjust(point.X), Adjust(point.Y));
    }
}

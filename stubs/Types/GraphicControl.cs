// Stand-in of the host's 3D view: the active view, its picker and its temporary graphics. The
// stand-in host has one view (there is no 3D drawing); picks are raised through GraphicPicker.
using System;

namespace ABB.Robotics.RobotStudio.Stations.Forms
{
    public partial class GraphicControl
    {
        private static GraphicControl _active = new GraphicControl();

        public GraphicPicker Picker { get; } = new GraphicPicker();
        public TemporaryGraphics TemporaryGraphics { get; } = new TemporaryGraphics();

        /// <summary>The view the user works in; null when no view is open.</summary>
        public static GraphicControl ActiveGraphicControl
        {
            get { return _active; }
            set
            {
                if (_active == value) return;
                _active = value;
                ActiveGraphicControlChanged?.Invoke(null, EventArgs.Empty);
            }
        }

        public static event EventHandler ActiveGraphicControlChanged;
    }
}

// Stand-in of the host's graphics view: the active view and its temporary graphics (drawn
// objects that are not part of the station and go away when deleted). No 3D is drawn here; the
// view keeps what is shown.
using System.Collections.Generic;
using System.Drawing;
using ABB.Robotics.Math;

namespace ABB.Robotics.RobotStudio.Stations.Forms
{
    public partial class GraphicControl
    {
        public static GraphicControl ActiveGraphicControl { get; set; } = new GraphicControl();

        public TemporaryGraphicCollection TemporaryGraphics { get; } = new TemporaryGraphicCollection();
    }

    /// <summary>The temporary graphics shown in a view.</summary>
    public partial class TemporaryGraphicCollection
    {
        private readonly List<TemporaryGraphic> _shown = new List<TemporaryGraphic>();

        public IEnumerable<TemporaryGraphic> Shown => _shown;

        /// <summary>A line from start to end (world, m), width in pixels.</summary>
        public TemporaryGraphic DrawLine(Vector3 start, Vector3 end, int width, Color color)
        {
            var graphic = new TemporaryGraphic(_shown) { Start = start, End = end, Width = width, Color = color };
            _shown.Add(graphic);
            return graphic;
        }
    }

    public partial class TemporaryGraphic
    {
        private readonly List<TemporaryGraphic> _owner;
        internal TemporaryGraphic(List<TemporaryGraphic> owner) { _owner = owner; }

        public Vector3 Start { get; internal set; }
        public Vector3 End { get; internal set; }
        public int Width { get; internal set; }
        public Color Color { get; internal set; }

        /// <summary>Removes it from the view.</summary>
        public void Delete() => _owner.Remove(this);
    }
}

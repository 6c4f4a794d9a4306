// Stand-in of the host's temporary graphics: lines drawn in a view until deleted. The stand-in
// keeps what is drawn (no 3D drawing).
using System.Collections.Generic;
using System.Drawing;
using ABB.Robotics.Math;

namespace ABB.Robotics.RobotStudio.Stations.Forms
{
    public partial class TemporaryGraphic
    {
        private readonly TemporaryGraphics _owner;
        internal TemporaryGraphic(TemporaryGraphics owner, Vector3[] points)
        {
            _owner = owner;
            Points = points;
        }

        /// <summary>The ends of a line.</summary>
        public Vector3[] Points { get; }

        public void Delete() => _owner.Items.Remove(this);
    }

    public partial class TemporaryGraphics
    {
        public List<TemporaryGraphic> Items { get; } = new List<TemporaryGraphic>();

        public TemporaryGraphic DrawLine(Vector3 from, Vector3 to, int width, Color color)
        {
            TemporaryGraphic graphic = new TemporaryGraphic(this, new[] { from, to });
            Items.Add(graphic);
            return graphic;
        }
    }
}

// Stand-in of the host's temporary graphics: lines drawn in a view until deleted. The stand-in
// keeps the list of what is shown (no 3D drawing).
using System.Collections.Generic;
using System.Drawing;
using ABB.Robotics.Math;

namespace ABB.Robotics.RobotStudio.Stations.Forms
{
    public partial class TemporaryGraphic
    {
        private readonly TemporaryGraphics _owner;
        internal TemporaryGraphic(TemporaryGraphics owner) { _owner = owner; }

        public void Delete() => _owner.Items.Remove(this);
    }

    public partial class TemporaryGraphics
    {
        public List<TemporaryGraphic> Items { get; } = new List<TemporaryGraphic>();

        public TemporaryGraphic DrawLine(Vector3 from, Vector3 to, int width, Color color)
        {
            TemporaryGraphic graphic = new TemporaryGraphic(this);
            Items.Add(graphic);
            return graphic;
        }
    }
}

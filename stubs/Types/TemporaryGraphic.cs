// Stand-in of the host's temporary graphics: lines and parts drawn in a view until deleted. The
// stand-in keeps what is drawn (no 3D drawing).
using System.Collections.Generic;
using System.Drawing;
using ABB.Robotics.Math;

namespace ABB.Robotics.RobotStudio.Stations.Forms
{
    public partial class TemporaryGraphic
    {
        private readonly TemporaryGraphics _owner;
        internal TemporaryGraphic(TemporaryGraphics owner, Matrix4 matrix)
        {
            _owner = owner;
            Matrix = matrix;
        }

        /// <summary>Where a part is drawn; a line's end.</summary>
        public Matrix4 Matrix { get; }

        public void Delete() => _owner.Items.Remove(this);
    }

    public partial class TemporaryGraphics
    {
        public List<TemporaryGraphic> Items { get; } = new List<TemporaryGraphic>();

        public TemporaryGraphic DrawLine(Vector3 from, Vector3 to, int width, Color color) =>
            Draw(new TemporaryGraphic(this, new Matrix4(to, new Vector3())));

        public TemporaryGraphic DrawPart(Matrix4 matrix, Part part) =>
            Draw(new TemporaryGraphic(this, matrix));

        private TemporaryGraphic Draw(TemporaryGraphic graphic)
        {
            Items.Add(graphic);
            return graphic;
        }
    }
}

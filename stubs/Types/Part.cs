// Stand-in of the host's geometry: a part (a graphic component placed in the station) made of
// bodies; a body holds wires and faces.
using System.Drawing;
using ABB.Robotics.Math;

namespace ABB.Robotics.RobotStudio.Stations
{
    public partial class Part : ProjectObject
    {
        public Part()
        {
            Bodies = new ProjectObjectCollection<Body>(this);
            Transform = new Transform(() => Matrix4.Identity);
        }

        public ProjectObjectCollection<Body> Bodies { get; }
        /// <summary>The part's frame in the station.</summary>
        public Transform Transform { get; }
        public Color Color { get; set; }
    }

    public partial class Body : ProjectObject
    {
        public Body()
        {
            Wires = new ProjectObjectCollection<Wire>(this);
            Faces = new ProjectObjectCollection<Face>(this);
        }

        public ProjectObjectCollection<Wire> Wires { get; }
        public ProjectObjectCollection<Face> Faces { get; }
        public static Body CreateSolidSphere(Vector3 center, double radius) => new Body { Name = "Sphere" };
    }
}

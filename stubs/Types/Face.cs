// Stand-in of the host's geometry: a planar face of a body, with its outward normal (part
// coordinates) and the coedges of its boundary.
using ABB.Robotics.Math;

namespace ABB.Robotics.RobotStudio.Stations
{
    public partial class Face : ProjectObject
    {
        public Face() { Coedges = new ProjectObjectCollection<Coedge>(this); }
        public ProjectObjectCollection<Coedge> Coedges { get; }
        public Vector3 Normal { get; set; } = Vector3.ZVector;

        /// <summary>The outward normal in world coordinates.</summary>
        public Vector3 GlobalNormal =>
            (GetInternalParentOfType<Part>()?.Transform.GlobalMatrix ?? Matrix4.Identity).MultiplyVector(Normal).Normalized();
    }
}

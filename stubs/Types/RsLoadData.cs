// Stand-in for the host SDK's load data of a tool (mass, centre of gravity, axes and moments of
// inertia), in SI units. Only the members the plug-in calls.
using ABB.Robotics.Math;

namespace ABB.Robotics.RobotStudio.Stations
{
    public partial class RsLoadData
    {
        /// <summary>Mass, kg.</summary>
        public double Mass { get; set; }
        /// <summary>Centre of gravity in the tool's frame, m.</summary>
        public Vector3 Cog { get; set; }
        /// <summary>Orientation of the axes of moment relative to the tool's frame.</summary>
        public Quaternion Aom { get; set; } = new Quaternion(1, 0, 0, 0);
        /// <summary>Moments of inertia about the axes of moment, kgm².</summary>
        public Vector3 Inertia { get; set; }
    }
}

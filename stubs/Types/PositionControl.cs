// Stand-in of the host's position entry: three boxes showing a position in millimetres relative
// to its reference, and a point picked in the graphics.
using System;
using ABB.Robotics.Math;

namespace ABB.Robotics.RobotStudio.Stations.Forms
{
    public partial class PositionControl : CoordinateControl
    {
        public PositionControl() : base("Position", BuiltinQuantity.Length) { }

        public RefCoordSys RefCoordSys { get; set; }

        /// <summary>Raised after a picked point has been taken into Value.</summary>
        public event EventHandler Pick;

        public void PerformPick(Vector3 worldPoint)
        {
            Matrix4 reference = RefCoordSys?.Current?.Transform.GlobalMatrix ?? Matrix4.Identity;
            Value = reference.Inverse().MultiplyPoint(worldPoint);
            Pick?.Invoke(this, EventArgs.Empty);
        }
    }
}

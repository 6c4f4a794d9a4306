// Stand-in of the host's orientation entry: boxes showing an orientation (Value: the rotations about
// X, Y and Z in radians, as Matrix4.EulerZYX gives them) as three angles in degrees or, in
// quaternion mode, as the four quaternion components.
using ABB.Robotics.Math;

namespace ABB.Robotics.RobotStudio.Stations.Forms
{
    public partial class OrientationControl : CoordinateControl
    {
        private bool _quaternionMode;

        public OrientationControl() : base("Orientation", BuiltinQuantity.Angle) { }

        public bool EnableModeChange { get; set; } = true;

        /// <summary>Switching the mode keeps the orientation and shows it the other way.</summary>
        public bool QuaternionMode
        {
            get { return _quaternionMode; }
            set
            {
                _quaternionMode = value;
                foreach (var box in Boxes) box.DecimalPlaces = value ? 6 : 2;
                NumTextBoxes = value ? 4 : 3;
                ShowValue();
            }
        }

        protected override double[] ToShown(Vector3 v)
        {
            if (!_quaternionMode) return base.ToShown(v);
            Quaternion q = new Matrix4(new Vector3(), v).Quaternion;
            return new[] { q.q1, q.q2, q.q3, q.q4 };
        }

        protected override Vector3 FromShown(double[] shown)
        {
            if (!_quaternionMode) return base.FromShown(shown);
            Matrix4 m = Matrix4.Identity;
            m.Quaternion = new Quaternion(shown[0], shown[1], shown[2], shown[3]);
            return m.EulerZYX;
        }
    }
}

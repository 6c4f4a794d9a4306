// Stand-in for the host program's orientation input: a label and boxes showing an orientation
// (Value: Z, Y, X Euler angles in radians) as three angles in degrees or, in quaternion mode, as
// the four quaternion components. Only the members the plug-in calls.
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ABB.Robotics.Math;

namespace ABB.Robotics.RobotStudio.Stations.Forms
{
    public partial class OrientationControl : UserControl
    {
        private readonly Label _label = new Label { AutoSize = true };
        private readonly NumericUpDown[] _boxes = Enumerable.Range(0, 4).Select(i => new NumericUpDown { Minimum = -1000000, Maximum = 1000000, Width = 80 }).ToArray();
        private bool _quaternionMode;
        private bool _verticalLayout;
        private bool _showLabel;

        public OrientationControl()
        {
            Controls.Add(_label);
            Controls.AddRange(_boxes);
            ShowLabel = true;
            SetMode(false, new Vector3());
        }

        public bool ShowLabel { get { return _showLabel; } set { _showLabel = _label.Visible = value; LayoutBoxes(); } }
        public string LabelText { get { return _label.Text; } set { _label.Text = value; } }
        public bool VerticalLayout { get { return _verticalLayout; } set { _verticalLayout = value; LayoutBoxes(); } }
        public bool EnableModeChange { get; set; } = true;

        /// <summary>Switching the mode keeps the orientation and shows it the other way.</summary>
        public bool QuaternionMode
        {
            get { return _quaternionMode; }
            set { if (value != _quaternionMode) SetMode(value, Value); }
        }

        public Vector3 Value
        {
            get
            {
                double[] v = _boxes.Select(b => (double)b.Value).ToArray();
                if (!_quaternionMode) return new Vector3(v[0], v[1], v[2]) * (System.Math.PI / 180);
                Matrix4 m = Matrix4.Identity;
                m.Quaternion = new Quaternion(v[0], v[1], v[2], v[3]);
                return m.EulerZYX;
            }
            set { SetMode(_quaternionMode, value); }
        }

        private void SetMode(bool quaternion, Vector3 euler)
        {
            _quaternionMode = quaternion;
            double[] shown;
            if (quaternion)
            {
                Quaternion q = new Matrix4(new Vector3(), euler).Quaternion;
                shown = new[] { q.q1, q.q2, q.q3, q.q4 };
            }
            else
            {
                Vector3 d = euler * (180 / System.Math.PI);
                shown = new[] { d.x, d.y, d.z, 0 };
            }
            for (int i = 0; i < 4; i++)
            {
                _boxes[i].DecimalPlaces = quaternion ? 6 : 2;
                _boxes[i].Value = (decimal)System.Math.Round(shown[i], _boxes[i].DecimalPlaces);
                _boxes[i].Visible = quaternion || i < 3;
            }
            LayoutBoxes();
        }

        private void LayoutBoxes()
        {
            int y = ShowLabel ? _label.PreferredHeight + 2 : 0, x = 0;
            foreach (NumericUpDown box in _boxes.Take(_quaternionMode ? 4 : 3))
            {
                box.Location = new Point(x, y);
                if (_verticalLayout) y += box.Height + 2; else x += box.Width + 4;
            }
            Size = new Size(System.Math.Max(Width, _verticalLayout ? 80 : x), System.Math.Max(Height, _verticalLayout ? y : y + 22));
        }
    }
}

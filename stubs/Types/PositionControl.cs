// Stand-in of the host's position entry: three boxes showing a position (Value, in metres) in the
// unit of its quantity (millimetres for Length). ValueChanged is raised for the user's edits.
using System;
using System.Windows.Forms;
using ABB.Robotics.Math;

namespace ABB.Robotics.RobotStudio.Stations.Forms
{
    public partial class PositionControl : UserControl
    {
        private readonly Label _label = new Label { AutoSize = true };
        private readonly NumericUpDown[] _boxes = new NumericUpDown[3];
        private readonly FlowLayoutPanel _panel = new FlowLayoutPanel { Dock = DockStyle.Fill };
        private BuiltinQuantity _quantity = BuiltinQuantity.Length;
        private Vector3 _value;
        private bool _updating;

        public PositionControl()
        {
            _panel.Controls.Add(_label);
            _panel.SetFlowBreak(_label, true);
            for (int i = 0; i < 3; i++)
            {
                int axis = i;
                _boxes[i] = new NumericUpDown { Width = 90, DecimalPlaces = 2, Minimum = -1000000, Maximum = 1000000 };
                _boxes[i].ValueChanged += (s, e) => OnBoxChanged(axis);
                _panel.Controls.Add(_boxes[i]);
            }
            Controls.Add(_panel);
            UpdateLabel();
        }

        public ErrorProvider ErrorProviderControl { get; set; }
        public RefCoordSys RefCoordSys { get; set; }
        public int NumTextBoxes { get { return 3; } set { for (int i = 0; i < 3; i++) _boxes[i].Visible = i < value; } }
        public bool ReadOnly { get { return _boxes[0].ReadOnly; } set { foreach (var b in _boxes) b.ReadOnly = value; } }
        public bool ShowLabel { get { return _label.Visible; } set { _label.Visible = value; } }
        public bool VerticalLayout
        {
            get { return _panel.FlowDirection == FlowDirection.TopDown; }
            set { _panel.FlowDirection = value ? FlowDirection.TopDown : FlowDirection.LeftToRight; }
        }
        public BuiltinQuantity LabelQuantity { get { return _quantity; } set { _quantity = value; UpdateLabel(); Value = _value; } }

        /// <summary>The position, metres.</summary>
        public Vector3 Value
        {
            get { return _value; }
            set
            {
                _value = value;
                _updating = true;
                Show(0, value.x); Show(1, value.y); Show(2, value.z);
                _updating = false;
            }
        }

        public event EventHandler ValueChanged;

        private double Factor => _quantity == BuiltinQuantity.Length ? 1000.0 : _quantity == BuiltinQuantity.Angle ? 180.0 / System.Math.PI : 1.0;

        private void UpdateLabel() =>
            _label.Text = "Position" + (_quantity == BuiltinQuantity.Length ? " (mm)" : _quantity == BuiltinQuantity.Angle ? " (deg)" : "");

        private void Show(int i, double v) =>
            _boxes[i].Value = (decimal)System.Math.Max(-1000000, System.Math.Min(1000000, v * Factor));

        private void OnBoxChanged(int i)
        {
            if (_updating) return;
            double v = (double)_boxes[i].Value / Factor;
            if (i == 0) _value.x = v; else if (i == 1) _value.y = v; else _value.z = v;
            ValueChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}

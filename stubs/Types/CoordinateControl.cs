// Stand-in of the host's coordinate entries (the base of PositionControl and OrientationControl):
// a label and boxes showing a Vector3 value in the unit of its quantity (mm for Length, degrees
// for Angle). ValueChanged is raised for the user's edits.
using System;
using System.Linq;
using System.Windows.Forms;
using ABB.Robotics.Math;

namespace ABB.Robotics.RobotStudio.Stations.Forms
{
    public abstract partial class CoordinateControl : UserControl
    {
        private readonly Label _label = new Label { AutoSize = true };
        private readonly FlowLayoutPanel _panel = new FlowLayoutPanel { AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink };
        private readonly string _labelName;
        private BuiltinQuantity _quantity;
        private Vector3 _value;
        private bool _updating;

        protected readonly NumericUpDown[] Boxes = new NumericUpDown[4];

        protected CoordinateControl(string labelName, BuiltinQuantity quantity)
        {
            _labelName = labelName;
            _quantity = quantity;
            _panel.Controls.Add(_label);
            _panel.SetFlowBreak(_label, true);
            for (int i = 0; i < Boxes.Length; i++)
            {
                Boxes[i] = new NumericUpDown { Width = 90, DecimalPlaces = 2, Minimum = -1000000, Maximum = 1000000 };
                Boxes[i].ValueChanged += (s, e) => OnBoxChanged();
            }
            NumTextBoxes = 3;
            Controls.Add(_panel);
            // The control sizes itself to its label and boxes, whatever size its user gives it.
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            UpdateLabel();
        }

        public ErrorProvider ErrorProviderControl { get; set; }
        /// <summary>How many of the boxes are shown.</summary>
        public int NumTextBoxes
        {
            get { return Boxes.Count(b => b.Parent == _panel); }
            set
            {
                for (int i = 0; i < Boxes.Length; i++)
                {
                    if (i >= value) _panel.Controls.Remove(Boxes[i]);
                    else if (Boxes[i].Parent != _panel) _panel.Controls.Add(Boxes[i]);
                }
            }
        }
        public bool ReadOnly { get { return Boxes[0].ReadOnly; } set { foreach (var b in Boxes) b.ReadOnly = value; } }
        public bool ShowLabel { get { return _label.Visible; } set { _label.Visible = value; } }
        public string LabelText { get { return _label.Text; } set { _label.Text = value; } }
        public bool VerticalLayout
        {
            get { return _panel.FlowDirection == FlowDirection.TopDown; }
            set { _panel.FlowDirection = value ? FlowDirection.TopDown : FlowDirection.LeftToRight; }
        }
        public BuiltinQuantity LabelQuantity { get { return _quantity; } set { _quantity = value; UpdateLabel(); ShowValue(); } }

        public Vector3 Value
        {
            get { return _value; }
            set { _value = value; ShowValue(); }
        }

        public event EventHandler ValueChanged;

        protected double Factor => _quantity == BuiltinQuantity.Length ? 1000.0 : _quantity == BuiltinQuantity.Angle ? 180.0 / System.Math.PI : 1.0;

        /// <summary>The numbers the boxes show for a value.</summary>
        protected virtual double[] ToShown(Vector3 v) => new[] { v.x * Factor, v.y * Factor, v.z * Factor };

        /// <summary>The value the boxes' numbers stand for.</summary>
        protected virtual Vector3 FromShown(double[] shown) => new Vector3(shown[0], shown[1], shown[2]) / Factor;

        private void UpdateLabel() =>
            _label.Text = _labelName + (_quantity == BuiltinQuantity.Length ? " (mm)" : _quantity == BuiltinQuantity.Angle ? " (deg)" : "");

        protected void ShowValue()
        {
            _updating = true;
            double[] shown = ToShown(_value);
            for (int i = 0; i < shown.Length; i++)
                Boxes[i].Value = (decimal)System.Math.Round(System.Math.Max(-1000000, System.Math.Min(1000000, shown[i])), Boxes[i].DecimalPlaces);
            _updating = false;
        }

        private void OnBoxChanged()
        {
            if (_updating) return;
            _value = FromShown(Boxes.Select(b => (double)b.Value).ToArray());
            ValueChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}

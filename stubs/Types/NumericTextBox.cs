// Stand-in of the host's numeric text box: a value in SI units shown and typed in its display unit
// (mm for a length, degrees for an angle), with a label above it. A typed value is taken when the
// box is left or Enter is pressed, kept within MinValue and MaxValue.
using System;
using System.Globalization;
using System.Windows.Forms;

namespace ABB.Robotics.RobotStudio.Stations.Forms
{
    using Math = System.Math;

    public partial class NumericTextBox : UserControl
    {
        private readonly Label _label = new Label { Dock = DockStyle.Top, Height = 16 };
        private double _value;
        private BuiltinQuantity _quantity = BuiltinQuantity.Length;
        private string _labelText = "";

        public NumericTextBox()
        {
            InnerTextBox.Dock = DockStyle.Top;
            Controls.Add(InnerTextBox);
            Controls.Add(_label);
            Height = 40;
            InnerTextBox.Leave += (s, e) => TakeText();
            InnerTextBox.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) TakeText(); };
            ShowValue();
        }

        public TextBox InnerTextBox { get; } = new TextBox();
        public ErrorProvider ErrorProviderControl { get; set; }
        public double MaxValue { get; set; } = double.MaxValue;
        public double MinValue { get; set; } = double.MinValue;
        public double StepSize { get; set; } = 1;
        public bool UserEdited { get; set; }
        public bool ReadOnly { get { return InnerTextBox.ReadOnly; } set { InnerTextBox.ReadOnly = value; } }
        public bool ShowLabel { get { return _label.Visible; } set { _label.Visible = value; } }

        public BuiltinQuantity Quantity
        {
            get { return _quantity; }
            set { _quantity = value; ShowValue(); }
        }

        public string LabelText
        {
            get { return _labelText; }
            set { _labelText = value; ShowValue(); }
        }

        public double Value
        {
            get { return _value; }
            set
            {
                if (value == _value) return;
                _value = value;
                ShowValue();
                ValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler ValueChanged;

        private double DisplayScale => _quantity == BuiltinQuantity.Angle ? 180 / Math.PI : 1000;
        private string Unit => _quantity == BuiltinQuantity.Angle ? "deg" : "mm";

        private void ShowValue()
        {
            _label.Text = _labelText + " (" + Unit + ")";
            InnerTextBox.Text = (_value * DisplayScale).ToString("0.######", CultureInfo.InvariantCulture);
        }

        private void TakeText()
        {
            if (!double.TryParse(InnerTextBox.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out double typed))
            {
                ShowValue();
                return;
            }
            double value = Math.Max(MinValue, Math.Min(MaxValue, typed / DisplayScale));
            UserEdited = true;
            if (value == _value) ShowValue();
            Value = value;
        }
    }
}

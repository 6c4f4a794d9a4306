// Stand-in of the host SDK's numeric text box: a text box holding a number, with a label above it.
// With a quantity its Value is in SI units and the text is in the quantity's active unit; without
// one they are equal. A typed value is taken when the box is left or Enter is pressed, kept within
// MinValue and MaxValue.
using System;
using System.Globalization;
using System.Windows.Forms;

namespace ABB.Robotics.RobotStudio.Stations.Forms
{
    public partial class NumericTextBox : UserControl
    {
        private readonly Label _label = new Label { Dock = DockStyle.Top, Height = 16, Visible = false };
        private double _value;
        private string _shownText;
        private BuiltinQuantity _quantity = BuiltinQuantity.None;

        public NumericTextBox()
        {
            InnerTextBox = new TextBox { Dock = DockStyle.Top };
            Controls.Add(InnerTextBox);
            Controls.Add(_label);
            Height = InnerTextBox.Height;
            InnerTextBox.Leave += (s, e) => TakeText();
            InnerTextBox.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) TakeText(); };
        }

        public TextBox InnerTextBox { get; }
        public ErrorProvider ErrorProviderControl { get; set; }
        public double MinValue { get; set; } = double.MinValue;
        public double MaxValue { get; set; } = double.MaxValue;
        public double StepSize { get; set; }
        public bool UserEdited { get; set; }

        public bool ReadOnly
        {
            get { return InnerTextBox.ReadOnly; }
            set { InnerTextBox.ReadOnly = value; }
        }

        public bool ShowLabel
        {
            get { return _label.Visible; }
            set { _label.Visible = value; Height = InnerTextBox.Height + (value ? _label.Height : 0); }
        }

        public string LabelText
        {
            get { return _label.Text; }
            set { _label.Text = value; }
        }

        public BuiltinQuantity Quantity
        {
            get { return _quantity; }
            set { _quantity = value; Value = _value; }
        }

        private MeasuringUnit Unit =>
            _quantity == BuiltinQuantity.Length ? ABB.Robotics.RobotStudio.Quantity.Length.ActiveMeasuringUnit :
            _quantity == BuiltinQuantity.Angle ? ABB.Robotics.RobotStudio.Quantity.Angle.ActiveMeasuringUnit : null;

        /// <summary>
        /// The value last set, or the number the user has typed since; the last value set while
        /// the text is no number.
        /// </summary>
        public double Value
        {
            get
            {
                double shown;
                if (InnerTextBox.Text == _shownText || !double.TryParse(InnerTextBox.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out shown)) return _value;
                return Unit == null ? shown : Unit.ConvertToSIFromDisplayString(InnerTextBox.Text);
            }
            set
            {
                bool changed = value != _value;
                _value = value;
                InnerTextBox.Text = _shownText = Unit == null ? value.ToString(CultureInfo.CurrentCulture) : Unit.ConvertFromSIToDisplayString(value, Unit.DisplayDecimals);
                if (changed) ValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler ValueChanged;

        private void TakeText()
        {
            UserEdited = true;
            Value = System.Math.Max(MinValue, System.Math.Min(MaxValue, Value));
        }
    }
}

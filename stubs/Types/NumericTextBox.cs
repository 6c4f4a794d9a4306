// Stand-in of the host SDK's numeric text box: a text box holding a number. With a quantity its
// Value is in SI units and the text is in the quantity's active unit; without one they are equal.
using System.Globalization;
using System.Windows.Forms;

namespace ABB.Robotics.RobotStudio.Stations.Forms
{
    public partial class NumericTextBox : UserControl
    {
        private double _value;
        private BuiltinQuantity _quantity = BuiltinQuantity.None;

        public NumericTextBox()
        {
            InnerTextBox = new TextBox { Dock = DockStyle.Fill };
            Controls.Add(InnerTextBox);
            Height = InnerTextBox.Height;
        }

        public TextBox InnerTextBox { get; }
        public ErrorProvider ErrorProviderControl { get; set; }
        public double MinValue { get; set; }
        public double MaxValue { get; set; }
        public double StepSize { get; set; }
        public bool ShowLabel { get; set; }
        public bool UserEdited { get; set; }

        public bool ReadOnly
        {
            get { return InnerTextBox.ReadOnly; }
            set { InnerTextBox.ReadOnly = value; }
        }

        public BuiltinQuantity Quantity
        {
            get { return _quantity; }
            set { _quantity = value; Value = _value; }
        }

        private MeasuringUnit Unit =>
            _quantity == BuiltinQuantity.Length ? ABB.Robotics.RobotStudio.Quantity.Length.ActiveMeasuringUnit :
            _quantity == BuiltinQuantity.Angle ? ABB.Robotics.RobotStudio.Quantity.Angle.ActiveMeasuringUnit : null;

        /// <summary>The number the text shows; the last value set while the text is no number.</summary>
        public double Value
        {
            get
            {
                double shown;
                if (!double.TryParse(InnerTextBox.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out shown)) return _value;
                return Unit == null ? shown : Unit.ConvertToSIFromDisplayString(InnerTextBox.Text);
            }
            set
            {
                _value = value;
                InnerTextBox.Text = Unit == null ? value.ToString(CultureInfo.CurrentCulture) : Unit.ConvertFromSIToDisplayString(value, Unit.DisplayDecimals);
            }
        }
    }
}

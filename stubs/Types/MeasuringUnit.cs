// Stand-in of the host SDK: a unit a quantity is shown in, with its factor to the SI unit and the
// number of decimals shown.
using System;
using System.Globalization;

namespace ABB.Robotics.RobotStudio
{
    public partial class MeasuringUnit
    {
        private readonly double _siPerUnit;

        public MeasuringUnit(string name, double siPerUnit, int displayDecimals)
        {
            Name = name;
            _siPerUnit = siPerUnit;
            DisplayDecimals = displayDecimals;
        }

        public string Name { get; }
        public int DisplayDecimals { get; set; }

        /// <summary>The SI value in this unit, rounded to the decimals, in the user's culture.</summary>
        public string ConvertFromSIToDisplayString(double value, int decimals) =>
            (value / _siPerUnit).ToString("F" + decimals, CultureInfo.CurrentCulture);

        /// <summary>The SI value of a text in this unit; FormatException when it is no number.</summary>
        public double ConvertToSIFromDisplayString(string text) =>
            double.Parse(text, NumberStyles.Float, CultureInfo.CurrentCulture) * _siPerUnit;

        public override string ToString() => Name;
    }
}

// Stand-in of the host SDK: the quantities the user sees (angle, length) with the unit each is
// shown in; changing a unit is announced.
using System;

namespace ABB.Robotics.RobotStudio
{
    public partial class Quantity
    {
        private MeasuringUnit _activeUnit;

        private Quantity(MeasuringUnit unit) { _activeUnit = unit; }

        public static Quantity Angle { get; } = new Quantity(new MeasuringUnit("deg", System.Math.PI / 180.0, 2));
        public static Quantity Length { get; } = new Quantity(new MeasuringUnit("mm", 0.001, 2));

        public MeasuringUnit ActiveMeasuringUnit
        {
            get { return _activeUnit; }
            set { _activeUnit = value; ActiveMeasuringUnitChanged?.Invoke(this, EventArgs.Empty); }
        }

        public event EventHandler ActiveMeasuringUnitChanged;
    }
}

// Stand-in of the host's quantities: what a value measures, which sets its display unit.
namespace ABB.Robotics.RobotStudio
{
    public enum BuiltinQuantity { Length = 0, Angle = 3 }
}

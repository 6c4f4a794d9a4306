// Stand-in of the host's quantities: the unit a control shows its values in.
namespace ABB.Robotics.RobotStudio
{
    public enum BuiltinQuantity { None = -1, Length = 0, Angle = 3 }
}

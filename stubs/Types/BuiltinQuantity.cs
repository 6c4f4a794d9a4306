// Stand-in of the host SDK: the quantities a numeric control can show (Length is 0, Angle is 3).
namespace ABB.Robotics.RobotStudio
{
    public enum BuiltinQuantity { Length = 0, Angle = 3, None = -1 }
}

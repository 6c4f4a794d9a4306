// Stand-in of the host's axis directions (a target's approach vector).
namespace ABB.Robotics.RobotStudio.Stations
{
    public enum AxisDirection { PlusX, PlusY, PlusZ, MinusX, MinusY, MinusZ }
}

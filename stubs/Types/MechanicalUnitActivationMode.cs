// Stand-in of the host SDK: whether a mechanical unit of a controller is active.
namespace ABB.Robotics.RobotStudio.Stations
{
    public enum MechanicalUnitActivationMode { Active, Inactive }
}

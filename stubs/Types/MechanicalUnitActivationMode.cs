// Stand-in of the host SDK: whether a mechanical unit of a controller is active (Inactive and
// Deactivated name the same state).
namespace ABB.Robotics.RobotStudio.Stations
{
    public enum MechanicalUnitActivationMode { Active, Deactivated, Inactive = Deactivated }
}

// Stand-in of the host SDK: the controller configuration's permissions to activate and deactivate
// a mechanical unit.
namespace ABB.Robotics.RobotStudio.Stations
{
    public partial class RsMechanicalUnit
    {
        public bool ActivationAllowed { get; set; } = true;
        public bool DeactivationAllowed { get; set; } = true;
    }
}

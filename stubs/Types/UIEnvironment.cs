// Stand-in for the host program's UI environment (static state of the host's user interface).
// Its members are added per use in stubs/UIEnvironment.*.cs.
namespace ABB.Robotics.RobotStudio.Environment
{
    public static partial class UIEnvironment
    {
    }
}

// Stand-in for the host SDK's external axis values of a target: six axes a to f (rad or m),
// compared by value. Only the members the plug-in calls.
namespace ABB.Robotics.RobotStudio.Stations
{
    public partial struct ExternalAxisValues
    {
        public double Eax_a, Eax_b, Eax_c, Eax_d, Eax_e, Eax_f;
    }
}

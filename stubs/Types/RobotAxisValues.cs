// Stand-in for the host SDK's axis values of a joint target: six robot axes (rad or m), compared
// by value. Only the members the plug-in calls.
namespace ABB.Robotics.RobotStudio.Stations
{
    public partial struct RobotAxisValues
    {
        public double Rax_1, Rax_2, Rax_3, Rax_4, Rax_5, Rax_6;
    }
}

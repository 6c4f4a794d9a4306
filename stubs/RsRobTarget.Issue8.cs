// Stand-in for the host SDK: the arm configuration a robtarget asks for.
namespace ABB.Robotics.RobotStudio.Stations
{
    public partial class RsRobTarget
    {
        public ConfigurationStatus ConfigurationStatus { get; set; }
    }
}

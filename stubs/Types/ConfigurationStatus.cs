// Stand-in for the host SDK: the arm configuration a robtarget asks the inverse kinematics for.
namespace ABB.Robotics.RobotStudio.Stations
{
    public enum ConfigurationStatus { Front, FrontFlip, Back, BackFlip }
}

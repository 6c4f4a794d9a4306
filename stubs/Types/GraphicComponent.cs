// Stand-in of the host SDK: the base of the station's graphical objects (mechanisms, conveyors).
namespace ABB.Robotics.RobotStudio.Stations
{
    public partial class GraphicComponent : ProjectObject
    {
    }
}

// Stand-in of the host SDK: the connection of a conveyor (its parent) to a mechanical unit of a
// controller.
namespace ABB.Robotics.RobotStudio.Stations
{
    public partial class ConveyorConnection : ProjectObject
    {
        public RsIrc5Controller Controller { get; set; }
        public string MechanicalUnitName { get; set; }
    }
}

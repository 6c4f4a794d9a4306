// Stand-in of the host SDK's internal services: the conveyor service finds the conveyor
// connection of a mechanical unit among the conveyors of the controller's station.
using System.Linq;
using ABB.Robotics.RobotStudio.Stations;

namespace RobotStudio.API.Internal
{
    public static partial class ApiServices
    {
        public static ConveyorService Conveyor { get; } = new ConveyorService();
    }

    public partial class ConveyorService
    {
        /// <summary>The connection of the unit of the controller; null when no conveyor has one.</summary>
        public ConveyorConnection GetConnection(RsIrc5Controller controller, string mechUnitName)
        {
            Station station = controller?.ContainingProject as Station;
            if (station == null) return null;
            return station.GraphicComponents.OfType<Conveyor>().SelectMany(c => c.Connections)
                .FirstOrDefault(c => c.Controller == controller && c.MechanicalUnitName == mechUnitName);
        }
    }
}

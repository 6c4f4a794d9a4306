// Stand-in of the host SDK: a conveyor of the station, connected to mechanical units of
// controllers, whose layout moves its objects along when jogged.
using System.Threading.Tasks;

namespace ABB.Robotics.RobotStudio.Stations
{
    public partial class Conveyor : GraphicComponent
    {
        public Conveyor()
        {
            Connections = new ProjectObjectCollection<ConveyorConnection>(this);
            Layout = new ConveyorLayout(this);
        }

        public ProjectObjectCollection<ConveyorConnection> Connections { get; }
        public ConveyorLayout Layout { get; }
    }

    /// <summary>How far the conveyor has moved (m).</summary>
    public partial class ConveyorLayout
    {
        private readonly Conveyor _conveyor;
        public ConveyorLayout(Conveyor conveyor) { _conveyor = conveyor; }

        public double Position { get; private set; }

        public Task JogConveyor(double distance)
        {
            Position += distance;
            ProjectObject.RaiseChanged(_conveyor, ProjectObjectChangeType.Modify);
            return Task.CompletedTask;
        }
    }
}

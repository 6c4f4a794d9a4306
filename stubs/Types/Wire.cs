// Stand-in of the host's geometry: a wire (a curve of a body), a chain of coedges.
namespace ABB.Robotics.RobotStudio.Stations
{
    public partial class Wire : ProjectObject
    {
        public Wire() { Coedges = new ProjectObjectCollection<Coedge>(this); }
        public ProjectObjectCollection<Coedge> Coedges { get; }
    }
}

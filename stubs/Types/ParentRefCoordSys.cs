// Stand-in of the host's reference coordinate systems: the parent's frame (such as the work
// object of the values); the tool that offers it sets its frame (Transform.Matrix).
namespace ABB.Robotics.RobotStudio.Stations.Forms
{
    public partial class ParentRefCoordSys : RefCoordSysItem
    {
        public ParentRefCoordSys(string name) : base(name) { }
    }
}

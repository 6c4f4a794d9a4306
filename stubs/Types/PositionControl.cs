// Stand-in of the host's position entry: three boxes showing a position (Value, in metres) in the
// unit of its quantity (millimetres for Length), relative to its reference.
namespace ABB.Robotics.RobotStudio.Stations.Forms
{
    public partial class PositionControl : CoordinateControl
    {
        public PositionControl() : base("Position", BuiltinQuantity.Length) { }

        public RefCoordSys RefCoordSys { get; set; }
    }
}

// Stand-in for the host SDK's tool data: its load data.

namespace ABB.Robotics.RobotStudio.Stations
{
    public partial class RsToolData
    {
        public RsLoadData LoadData { get; set; } = new RsLoadData();
    }
}

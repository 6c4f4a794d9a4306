// Stand-in of the host SDK's robtarget: its external axis values and its arm configuration.

namespace ABB.Robotics.RobotStudio.Stations
{
    public partial class RsRobTarget
    {
        private readonly ExternalAxesHolder _externalAxes = new ExternalAxesHolder();

        public ExternalAxisValues GetExternalAxes(bool siUnits) => _externalAxes.Get(this, siUnits);
        public void SetExternalAxes(ExternalAxisValues values, bool siUnits) => _externalAxes.Set(this, values, siUnits);

        public ConfigurationStatus ConfigurationStatus { get; set; }
    }
}

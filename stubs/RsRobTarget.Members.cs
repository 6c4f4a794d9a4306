// Stand-in of the host SDK: the external axis values of robtargets, in mm and degrees
// as RAPID holds them; all are 9E9 (not used) until set.
// Stand-in for the host SDK: the arm configuration a robtarget asks for.

namespace ABB.Robotics.RobotStudio.Stations
{
    public partial class RsRobTarget
    {
        private readonly ExternalAxesHolder _externalAxes = new ExternalAxesHolder();

        public ExternalAxisValues GetExternalAxes(bool siUnits) => _externalAxes.Get(this, siUnits);
        public void SetExternalAxes(ExternalAxisValues values, bool siUnits) => _externalAxes.Set(this, values, siUnits);
    }
}

namespace ABB.Robotics.RobotStudio.Stations
{
    public partial class RsRobTarget
    {
        public ConfigurationStatus ConfigurationStatus { get; set; }
    }
}

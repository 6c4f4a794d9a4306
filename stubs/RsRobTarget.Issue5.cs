// Stand-in of the host SDK (issue 5): the external axis values of a robtarget.
namespace ABB.Robotics.RobotStudio.Stations
{
    public partial class RsRobTarget
    {
        private ExternalAxisValues _externalAxes = new ExternalAxisValues();

        public ExternalAxisValues GetExternalAxes(bool fromRobTarget) => _externalAxes;
        public void SetExternalAxes(ExternalAxisValues values, bool notify) => _externalAxes = values;
    }
}

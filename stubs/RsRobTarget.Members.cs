// Stand-in of the host SDK: the external axis values of robtargets, in mm and degrees
// as RAPID holds them; all are 9E9 (not used) until set.
// Stand-in for the host SDK: the arm configuration a robtarget asks for.

namespace ABB.Robotics.RobotStudio.Stations
{
    public partial class RsRobTarget
    {
        private ExternalAxisValues _externalAxes = new ExternalAxisValues { Eax_a = 9E9, Eax_b = 9E9, Eax_c = 9E9, Eax_d = 9E9, Eax_e = 9E9, Eax_f = 9E9 };

        /// <summary>The values in mm and degrees, or in m and rad (siUnits).</summary>
        public ExternalAxisValues GetExternalAxes(bool siUnits) => siUnits ? _externalAxes.Convert(Parent as RsTask, true) : _externalAxes;

        public void SetExternalAxes(ExternalAxisValues values, bool siUnits)
        {
            _externalAxes = siUnits ? values.Convert(Parent as RsTask, false) : values;
            RaiseChanged(this, ProjectObjectChangeType.Modify);
        }
    }
}

namespace ABB.Robotics.RobotStudio.Stations
{
    public partial class RsRobTarget
    {
        public ConfigurationStatus ConfigurationStatus { get; set; }
    }
}

// Stand-in of the host SDK (issue 6): the external axis values of robtargets, in mm and degrees
// as RAPID holds them; all are 9E9 (not used) until set.
using System;

namespace ABB.Robotics.RobotStudio.Stations
{
    public partial class RsRobTarget
    {
        private ExternalAxisValues _externalAxes = new ExternalAxisValues { Eax_a = 9E9, Eax_b = 9E9, Eax_c = 9E9, Eax_d = 9E9, Eax_e = 9E9, Eax_f = 9E9 };

        /// <summary>The values in mm and degrees; the stand-in has no SI form (siUnits true).</summary>
        public ExternalAxisValues GetExternalAxes(bool siUnits)
        {
            if (siUnits) throw new NotSupportedException("The stand-in holds external axes in mm and degrees only.");
            return _externalAxes;
        }

        public void SetExternalAxes(ExternalAxisValues values, bool siUnits)
        {
            if (siUnits) throw new NotSupportedException("The stand-in holds external axes in mm and degrees only.");
            _externalAxes = values;
            RaiseChanged(this, ProjectObjectChangeType.Modified);
        }
    }
}

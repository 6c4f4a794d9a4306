// Stand-in of the host SDK: the six external axis values (eax_a to eax_f) of a RAPID target, in mm
// or degrees; 9E9 marks an axis that is not used.
using System.Linq;

namespace ABB.Robotics.RobotStudio.Stations
{
    public partial struct ExternalAxisValues
    {
        public double Eax_a { get; set; }
        public double Eax_b { get; set; }
        public double Eax_c { get; set; }
        public double Eax_d { get; set; }
        public double Eax_e { get; set; }
        public double Eax_f { get; set; }

        /// <summary>eax_a to eax_f.</summary>
        public double[] GetAxisValues() => new[] { Eax_a, Eax_b, Eax_c, Eax_d, Eax_e, Eax_f };

        private static ExternalAxisValues FromArray(double[] v) =>
            new ExternalAxisValues { Eax_a = v[0], Eax_b = v[1], Eax_c = v[2], Eax_d = v[3], Eax_e = v[4], Eax_f = v[5] };

        /// <summary>
        /// Converts between RAPID units (mm, degrees) and SI (m, rad), axis by axis: an axis is
        /// rotational when the joint of the task's controller that drives it (logical axis 7 for
        /// eax_a, and so on) is; every other axis is taken as linear. 9E9 stays as it is.
        /// </summary>
        internal ExternalAxisValues Convert(RsTask task, bool toSI)
        {
            var units = (task?.Parent as RsIrc5Controller)?.MechanicalUnits.ToArray() ?? new RsMechanicalUnit[0];
            double[] v = GetAxisValues();
            for (int i = 0; i < 6; i++)
            {
                if (v[i] == 9E9) continue;
                RsMechanicalUnit unit = units.FirstOrDefault(u => u.Mechanism != null && u.GetLogicalAxis().Contains(7 + i));
                bool rotational = unit != null && unit.Mechanism.JointTypes[System.Array.IndexOf(unit.GetLogicalAxis(), 7 + i)] == JointType.Rotational;
                double scale = rotational ? System.Math.PI / 180.0 : 0.001;
                v[i] = toSI ? v[i] * scale : v[i] / scale;
            }
            return FromArray(v);
        }
    }

    /// <summary>
    /// The external axes a robtarget or joint target holds: in mm and degrees as RAPID holds them,
    /// all 9E9 (not used) until set.
    /// </summary>
    internal sealed class ExternalAxesHolder
    {
        private ExternalAxisValues _values = new ExternalAxisValues { Eax_a = 9E9, Eax_b = 9E9, Eax_c = 9E9, Eax_d = 9E9, Eax_e = 9E9, Eax_f = 9E9 };

        /// <summary>The values in mm and degrees, or in m and rad (siUnits).</summary>
        internal ExternalAxisValues Get(ProjectObject owner, bool siUnits) => siUnits ? _values.Convert(owner.Parent as RsTask, true) : _values;

        internal void Set(ProjectObject owner, ExternalAxisValues values, bool siUnits)
        {
            _values = siUnits ? values.Convert(owner.Parent as RsTask, false) : values;
            ProjectObject.RaiseChanged(owner, ProjectObjectChangeType.Modify);
        }
    }
}

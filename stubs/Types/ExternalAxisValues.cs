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
}

// Stand-in of the host SDK: the six external axis values (eax_a to eax_f) of a RAPID target, in mm
// or degrees; 9E9 marks an axis that is not used.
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
    }
}

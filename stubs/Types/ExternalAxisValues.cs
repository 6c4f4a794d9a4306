// Stand-in of the host's external axis values of a target (eax_a to eax_f); 9E9 marks an axis
// that is not used.
namespace ABB.Robotics.RobotStudio.Stations
{
    public partial class ExternalAxisValues
    {
        public double Eax_a { get; set; } = 9E9;
        public double Eax_b { get; set; } = 9E9;
        public double Eax_c { get; set; } = 9E9;
        public double Eax_d { get; set; } = 9E9;
        public double Eax_e { get; set; } = 9E9;
        public double Eax_f { get; set; } = 9E9;
    }
}

// Stand-in for the host SDK: the RAPID module a path procedure is declared in.

namespace ABB.Robotics.RobotStudio.Stations
{
    public partial class RsPathProcedure
    {
        public string ModuleName { get; set; } = "Module1";
    }
}

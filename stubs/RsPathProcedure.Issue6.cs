// Stand-in of the host SDK (issue 6): the module a path procedure is in.
namespace ABB.Robotics.RobotStudio.Stations
{
    public partial class RsPathProcedure
    {
        public string ModuleName { get; set; } = "Module1";
    }
}

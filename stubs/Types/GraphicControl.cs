// Stand-in of the host's 3D view: the active view and its temporary graphics. The stand-in host
// has one view (there is no 3D drawing).
namespace ABB.Robotics.RobotStudio.Stations.Forms
{
    public partial class GraphicControl
    {
        /// <summary>The view the user works in.</summary>
        public static GraphicControl ActiveGraphicControl { get; set; } = new GraphicControl();

        public TemporaryGraphics TemporaryGraphics { get; } = new TemporaryGraphics();
    }
}

// Stand-in of the host SDK: an object (target, joint target, move instruction) drawn highlighted in
// a colour in the station's graphics.
using System.Drawing;

namespace ABB.Robotics.RobotStudio
{
    public partial class ProjectObject
    {
        /// <summary>The highlight colour it is drawn in; Color.Empty when not highlighted.</summary>
        public Color HighlightColor { get; private set; }

        public void Highlight(Color color) => HighlightColor = color;
        public void ResetHighlight() => HighlightColor = Color.Empty;
    }
}

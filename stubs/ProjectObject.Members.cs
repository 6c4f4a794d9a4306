// Stand-in for the host SDK: the test for a key among an object's attributes.
// Stand-in of the host SDK: an object (target, joint target, move instruction) drawn highlighted in
// a colour in the station's graphics.
using System.Collections.Generic;
using System.Drawing;

namespace ABB.Robotics.RobotStudio
{
    public static partial class ProjectObjectAttributeExtensions
    {
        public static bool ContainsAttributeKey(this Dictionary<string, object> attributes, string key) => attributes.ContainsKey(key);
    }
}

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

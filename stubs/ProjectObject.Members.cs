// Stand-in of the host SDK's project object: its attributes and its highlight in the graphics.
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

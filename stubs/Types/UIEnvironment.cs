// Stand-in for the host program's UI environment: the visual style whose theme colours the tool
// windows use. Only the members the plug-in calls.
using System.Drawing;

namespace ABB.Robotics.RobotStudio.Environment
{
    public enum ThemeColor { ActiveControl }

    public static partial class UIEnvironment
    {
        public static VisualStyle VisualStyle { get; } = new VisualStyle();
    }

    /// <summary>The host's colour theme: here the system colours.</summary>
    public partial class VisualStyle
    {
        public Color GetThemeColor(ThemeColor color)
        {
            switch (color)
            {
                case ThemeColor.ActiveControl: return SystemColors.Highlight;
                default: return SystemColors.Control;
            }
        }
    }
}

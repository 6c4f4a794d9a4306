// Stand-in of the host SDK's user-interface environment: the idle event, raised by the host
// window whenever it has no more messages to handle, and the visual style whose theme colours the
// tool windows use.
using System;
using System.Drawing;

namespace ABB.Robotics.RobotStudio.Environment
{
    public enum ThemeColor { ActiveControl }

    public static partial class UIEnvironment
    {
        public static event EventHandler Idle;

        /// <summary>The host's call when its window is idle.</summary>
        public static void RaiseIdle() => Idle?.Invoke(null, EventArgs.Empty);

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

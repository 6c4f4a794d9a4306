// Stand-in of the host program's user-interface environment: the idle event, the visual style and
// the commands it executes.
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

        /// <summary>The command whose execute handlers are running, else null.</summary>
        public static CommandBarControl CurrentlyExecutingCommand { get; internal set; }

        /// <summary>Raised after a command has been executed.</summary>
        public static event ExecutedCommandEventHandler ExecutedCommand;

        internal static void OnExecutedCommand(CommandBarControl control) =>
            ExecutedCommand?.Invoke(control, new ExecutedCommandEventArgs(control));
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

    public class ExecutedCommandEventArgs : EventArgs
    {
        public ExecutedCommandEventArgs(CommandBarControl control) { Control = control; }
        public CommandBarControl Control { get; }
    }

    public delegate void ExecutedCommandEventHandler(object sender, ExecutedCommandEventArgs e);
}

// Stand-in for the host program's UI environment: the command being executed and the
// announcement of each executed command.
using System;

namespace ABB.Robotics.RobotStudio.Environment
{
    public class ExecutedCommandEventArgs : EventArgs
    {
        public ExecutedCommandEventArgs(CommandBarControl control) { Control = control; }
        public CommandBarControl Control { get; }
    }

    public delegate void ExecutedCommandEventHandler(object sender, ExecutedCommandEventArgs e);

    public static partial class UIEnvironment
    {
        /// <summary>The command whose execute handlers are running, else null.</summary>
        public static CommandBarControl CurrentlyExecutingCommand { get; internal set; }

        /// <summary>Raised after a command has been executed.</summary>
        public static event ExecutedCommandEventHandler ExecutedCommand;

        internal static void OnExecutedCommand(CommandBarControl control) =>
            ExecutedCommand?.Invoke(control, new ExecutedCommandEventArgs(control));
    }
}

// Stand-in for the host program's command environment: command buttons with their update and
// execute events, asked by the host window. Only the members the plug-in calls.
using System;
using System.Collections.Generic;

namespace ABB.Robotics.RobotStudio.Environment
{
    public class UpdateCommandUIEventArgs : EventArgs
    {
        public bool Enabled { get; set; }
    }

    public class ExecuteCommandEventArgs : EventArgs
    {
    }

    public delegate void UpdateCommandUIEventHandler(object sender, UpdateCommandUIEventArgs e);
    public delegate void ExecuteCommandEventHandler(object sender, ExecuteCommandEventArgs e);

    public partial class CommandBarControl
    {
        public string Id { get; protected set; }
        public string Caption { get; set; }
    }

    /// <summary>A command of the host: one per id, asked for its state before it is shown.</summary>
    public partial class CommandBarButton : CommandBarControl
    {
        private static readonly Dictionary<string, CommandBarButton> _commands = new Dictionary<string, CommandBarButton>();

        public CommandBarButton(string id, string caption) { Id = id; Caption = caption; }

        /// <summary>The command with this id; the host makes it on first use, captioned by its own caption or its id.</summary>
        public static CommandBarButton FromID(string id)
        {
            if (!_commands.TryGetValue(id, out CommandBarButton cmd))
                _commands[id] = cmd = new CommandBarButton(id, HostCaption(id));
            return cmd;
        }

        public event UpdateCommandUIEventHandler UpdateCommandUI;
        public event ExecuteCommandEventHandler ExecuteCommand;

        /// <summary>The host's ask: the state starts disabled and the handlers may enable it.</summary>
        public bool QueryEnabled()
        {
            var e = new UpdateCommandUIEventArgs { Enabled = false };
            UpdateCommandUI?.Invoke(this, e);
            return e.Enabled;
        }

        /// <summary>Runs the command; while it runs it is the currently executing one, then it is announced.</summary>
        public void Execute()
        {
            UIEnvironment.CurrentlyExecutingCommand = this;
            try { ExecuteCommand?.Invoke(this, new ExecuteCommandEventArgs()); }
            finally { UIEnvironment.CurrentlyExecutingCommand = null; }
            UIEnvironment.OnExecutedCommand(this);
        }
    }
}

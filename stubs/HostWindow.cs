// Stand-in for the host program's main window: a command bar whose buttons are asked for their
// state when the window is idle, a list of the station's objects that sets the selection, a pane
// for tool windows and the log.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Environment;
using ABB.Robotics.RobotStudio.Stations;
using ABB.Robotics.RobotStudio.Stations.Forms;

namespace HostStandIn
{
    public class HostWindow : Form, IToolHost
    {
        private readonly ToolStrip _commandBar = new ToolStrip();
        private readonly ListBox _objects = new ListBox { Dock = DockStyle.Left, Width = 260 };
        private readonly Panel _toolPane = new Panel { Dock = DockStyle.Fill, AutoScroll = true };
        private readonly ListBox _log = new ListBox { Dock = DockStyle.Bottom, Height = 140 };
        private readonly Dictionary<CommandBarButton, ToolStripButton> _buttons = new Dictionary<CommandBarButton, ToolStripButton>();
        private bool _filling;

        public HostWindow()
        {
            Text = "Robot station (host stand-in)";
            Size = new Size(1200, 860);
            Controls.Add(_toolPane);
            Controls.Add(_objects);
            Controls.Add(_log);
            Controls.Add(_commandBar);
            _objects.SelectionMode = SelectionMode.MultiExtended;
            _objects.SelectedIndexChanged += (s, e) => SelectFromList();
            Logger.MessageAdded += OnMessageAdded;
            ProjectObject.ProjectObjectChanged += OnProjectObjectChanged;
            Application.Idle += OnIdle;
        }

        private void OnMessageAdded(object sender, LogMessage message) => _log.Items.Add(message);

        private void OnProjectObjectChanged(object sender, ProjectObjectChangedEventArgs e)
        {
            if (e.ChangeType != ProjectObjectChangeType.Modify) FillObjects();
        }

        private void OnIdle(object sender, EventArgs e)
        {
            UpdateCommands();
            UIEnvironment.RaiseIdle();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Logger.MessageAdded -= OnMessageAdded;
                ProjectObject.ProjectObjectChanged -= OnProjectObjectChanged;
                Application.Idle -= OnIdle;
            }
            base.Dispose(disposing);
        }

        public IEnumerable<ToolStripButton> CommandButtons => _buttons.Values;
        public ListBox ObjectList => _objects;
        public Panel ToolPane => _toolPane;

        public void AddCommand(CommandBarButton command)
        {
            if (_buttons.ContainsKey(command)) return;
            var button = new ToolStripButton(command.Caption) { Name = command.Id, Enabled = false };
            button.Click += (s, e) => command.Execute();
            _buttons[command] = button;
            _commandBar.Items.Add(button);
        }

        public void ShowTool(ToolControlBase tool)
        {
            foreach (ToolControlBase old in _toolPane.Controls.OfType<ToolControlBase>().ToList()) old.CloseTool();
            tool.Dock = DockStyle.Fill;
            _toolPane.Controls.Add(tool);
        }

        /// <summary>Asks every command and open tool window for its state, as the host does when it is idle.</summary>
        public void UpdateCommands()
        {
            foreach (var pair in _buttons) pair.Value.Enabled = pair.Key.QueryEnabled();
            foreach (ToolControlBase tool in _toolPane.Controls.OfType<ToolControlBase>()) tool.OnHostIdle();
        }

        /// <summary>Lists the station's objects, each indented under its parent.</summary>
        public void FillObjects()
        {
            _filling = true;
            _objects.Items.Clear();
            if (Station.ActiveStation != null) Add(Station.ActiveStation, 0);
            _filling = false;
        }

        private void Add(ProjectObject o, int depth)
        {
            _objects.Items.Add(new Entry(o, depth));
            foreach (ProjectObject child in Children(o)) Add(child, depth + 1);
        }

        private static IEnumerable<ProjectObject> Children(ProjectObject o)
        {
            if (o is Station s) return s.GraphicComponents.Concat<ProjectObject>(s.Irc5Controllers);
            if (o is RsIrc5Controller c) return c.MechanicalUnits.Concat<ProjectObject>(c.Tasks);
            if (o is RsMechanicalUnit m && m.Mechanism != null) return new ProjectObject[] { m.Mechanism };
            if (o is RsTask t) return t.DataDeclarations.Concat<ProjectObject>(t.Targets).Concat(t.PathProcedures);
            if (o is RsPathProcedure p) return p.Instructions;
            if (o is Part part) return part.Bodies;
            if (o is Body b) return b.Wires.Concat<ProjectObject>(b.Faces);
            return Enumerable.Empty<ProjectObject>();
        }

        private void SelectFromList()
        {
            if (_filling) return;
            Selection.SelectedObjects.Clear();
            foreach (Entry e in _objects.SelectedItems) Selection.SelectedObjects.Add(e.Object, SelectionReason.UserSelected);
        }

        private class Entry
        {
            public Entry(ProjectObject o, int depth) { Object = o; Depth = depth; }
            public ProjectObject Object { get; }
            public int Depth { get; }
            public override string ToString() => new string(' ', Depth * 3) + Object.Name + "  (" + Object.GetType().Name + ")";
        }
    }
}

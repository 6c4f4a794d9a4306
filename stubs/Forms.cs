// Stand-in for the host program's tool-window framework: the base of every tool window, with its
// Create/Apply/Clear/Close buttons, and the manager that registers tool commands and opens tool
// windows in the host window. Only the members the plug-in calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ABB.Robotics.RobotStudio.Environment;

namespace ABB.Robotics.RobotStudio.Stations.Forms
{
    /// <summary>Where the host shows tool windows and commands (the stand-in's host window).</summary>
    public interface IToolHost
    {
        void AddCommand(CommandBarButton command);
        void ShowTool(ToolControlBase tool);
    }

    public static partial class ToolControlManager
    {
        private static Control _host;

        /// <summary>Adds the command to the host window's command bar.</summary>
        public static void RegisterToolCommand(string commandId, Control host)
        {
            _host = host;
            (host as IToolHost)?.AddCommand(CommandBarButton.FromID(commandId));
        }

        /// <summary>Opens a tool window of the type in the host window and returns it.</summary>
        public static ToolControlBase ShowTool(Type toolType, string commandId)
        {
            var tool = (ToolControlBase)Activator.CreateInstance(toolType);
            (_host as IToolHost)?.ShowTool(tool);
            return tool;
        }
    }

    /// <summary>The base of a tool window: a panel with Create, Apply, Clear and Close buttons.</summary>
    public partial class ToolControlBase : UserControl
    {
        private readonly FlowLayoutPanel _buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 32, FlowDirection = FlowDirection.RightToLeft };
        private Selection _selection = new Selection(new object[0]);

        public Button CreateButton { get; } = new Button { Text = "Create", Visible = false };
        public Button ApplyButton { get; } = new Button { Text = "Apply", Visible = false };
        public Button ClearButton { get; } = new Button { Text = "Clear", Visible = false };
        public Button CloseButton { get; } = new Button { Text = "Close", Visible = false };

        public ToolControlBase()
        {
            _buttons.Controls.AddRange(new Control[] { CloseButton, CreateButton, ApplyButton, ClearButton });
            Controls.Add(_buttons);
            CreateButton.Click += (s, e) => Apply?.Invoke(this, EventArgs.Empty);
            ApplyButton.Click += (s, e) => Apply?.Invoke(this, EventArgs.Empty);
            ClearButton.Click += (s, e) => Clear?.Invoke(this, EventArgs.Empty);
            CloseButton.Click += (s, e) => CloseTool();
            ABB.Robotics.RobotStudio.Selection.SelectedObjects.SelectionChanged += OnHostSelectionChanged;
            _selection = new Selection(ABB.Robotics.RobotStudio.Selection.SelectedObjects.ToArray());
        }

        public string Caption { get; set; }
        public bool AppendSelectionNameToCaption { get; set; } = true;
        public bool AdjustableHeight { get; set; }
        public bool StickySelection { get; set; }
        public bool ValidateNumericTextBoxes { get; set; } = true;
        public bool ShowCreateButton { get { return CreateButton.Visible; } set { CreateButton.Visible = value; } }
        public bool ShowApplyButton { get { return ApplyButton.Visible; } set { ApplyButton.Visible = value; } }
        public bool ShowClearButton { get { return ClearButton.Visible; } set { ClearButton.Visible = value; } }
        public bool ShowCloseButton { get { return CloseButton.Visible; } set { CloseButton.Visible = value; } }
        public bool ShowHelpButton { get; set; }

        /// <summary>The selection the tool works on: the host's, unless the tool keeps its own.</summary>
        public Selection Selection => _selection;

        public event EventHandler Apply;
        public event EventHandler Clear;
        public event EventHandler Activate;
        public event EventHandler Deactivate;
        public event EventHandler SelectionChanged;

        private void OnHostSelectionChanged(object sender, EventArgs e)
        {
            if (StickySelection && _selection.Length > 0) return;
            _selection = new Selection(ABB.Robotics.RobotStudio.Selection.SelectedObjects.ToArray());
            SelectionChanged?.Invoke(this, EventArgs.Empty);
            ValidateToolControlInternal();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            _buttons.BringToFront();
            SelectionChanged?.Invoke(this, EventArgs.Empty);
            ValidateToolControlInternal();
            Activate?.Invoke(this, EventArgs.Empty);
        }

        protected virtual bool ValidateToolControl() => true;

        protected void ValidateToolControlInternal() => EnableCreateButton(ValidateToolControl());

        protected void EnableCreateButton(bool enable)
        {
            CreateButton.Enabled = enable;
            ApplyButton.Enabled = enable;
        }

        protected virtual void OnUndoRedo() { }

        public void CloseTool()
        {
            Deactivate?.Invoke(this, EventArgs.Empty);
            Parent?.Controls.Remove(this);
            Dispose();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) ABB.Robotics.RobotStudio.Selection.SelectedObjects.SelectionChanged -= OnHostSelectionChanged;
            base.Dispose(disposing);
        }
    }
}

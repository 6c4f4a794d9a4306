/*
 * Drives the create-target and insert-move-instruction tool controls in a started test host and
 * checks the targets, move instructions, list entries, names and warnings they produce. Each test
 * gets a fresh task setup from the constructor: a work object wobj1 whose user frame sits 1 m
 * along world X, an empty path procedure Path_10, and a Move process definition whose active
 * template is a linear MoveL. The helpers find child controls by name, type positions into the
 * tool's position boxes and press its add button, then read the coordinate list back as text.
 * Private event handlers are invoked through reflection where a real key press or focus change
 * would be needed.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ABB.Robotics.Math;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Environment;
using ABB.Robotics.RobotStudio.Stations;
using ABB.Robotics.RobotStudio.Stations.Forms;
using HostStandIn;
using ValleTia.ElementCommands;
using ValleTia.ElementToolControls;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Disposable so that the host window started for each test is closed again after it.
    /// </summary>
    public class TargetMoveInstructionTests : System.IDisposable
    {
        private readonly HostWindow _host;
        private readonly RsTask _task;
        private readonly RsWorkObject _wobj1;
        private readonly RsPathProcedure _path;

        public TargetMoveInstructionTests()
        {
            // Clears selection and default-data warning state that an earlier test may have left,
            // so the warning test sees its first warning. The option is turned back on and the
            // tool's notification is passed false.
            Selection.SelectedObjects.Clear();
            Options.SetValue("RobotStudio", "Rapid.NotificationDefaultDataUsage", true);
            Notifications.Suspend("InsertMoveInstructionTool", false);
            _host = TestHost.Start();
            _task = Station.ActiveStation.ActiveTask;
            _wobj1 = new RsWorkObject { Name = "wobj1" };
            // The user frame is 1 m along world X, so a world X of 100 mm is -900 mm in wobj1. The
            // move instructions take this work object because it is made the active one just
            // below.
            _wobj1.UserFrame.Matrix = new Matrix4(new Vector3(1, 0, 0), new Vector3(0, 0, 0));
            _task.DataDeclarations.Add(_wobj1);
            _task.ActiveWorkObject = _wobj1;
            _path = new RsPathProcedure("Path_10");
            _task.PathProcedures.Add(_path);
            // The tools take the instruction name and motion type from this template, which is why
            // inserted moves are named MoveL.
            var move = new RsProcessDefinition { Name = "Move" };
            move.ProcessTemplates.Add(new RsProcessTemplate { Name = "MoveL", ActiveMotionType = MotionType.Linear });
            move.ActiveProcessTemplate = move.ProcessTemplates[0];
            _task.ActiveProcessDefinition = move;
        }

        public void Dispose() => _host.Dispose();

        /// <summary>
        /// Shows a new tool in the host's tool pane and pumps messages so that its load handlers
        /// have run before the test touches it.
        /// </summary>
        private T Open<T>() where T : ToolControlBase, new()
        {
            // tool0 is default data: the tool warns once when it fills its task.
            ShellTaskDialog.AnswerWarning(DialogResult.OK, false);
            var tool = new T();
            _host.ShowTool(tool);
            Application.DoEvents();
            return tool;
        }

        /// <summary>
        /// Searches the whole control tree. Single throws if the name is missing or appears more
        /// than once, so a renamed designer field fails the test at once.
        /// </summary>
        private static T Get<T>(Control tool, string name) where T : Control => (T)tool.Controls.Find(name, true).Single();

        /// <summary>
        /// Collects every descendant of type T, depth first and in Controls order. Add relies on
        /// that order to take the first three boxes as x, y and z.
        /// </summary>
        private static IEnumerable<T> Inner<T>(Control c) => c.Controls.Cast<Control>().SelectMany(x => (x is T t ? new[] { t } : new T[0]).Concat(Inner<T>(x)));

        private void Add(Control tool, double x, double y, double z)
        {
            // Values are in millimetres in the reference currently chosen in the tool, as the
            // reference test shows.
            NumericUpDown[] boxes = Inner<NumericUpDown>(Get<PositionControl>(tool, "positionControl")).ToArray();
            boxes[0].Value = (decimal)x; boxes[1].Value = (decimal)y; boxes[2].Value = (decimal)z;
            Get<Button>(tool, "addCoordinatesButton").PerformClick();
            _host.UpdateCommands(); // the host is idle again
        }

        /// <summary>
        /// Each entry is formatted as "x, y, z" with two decimals in millimetres, and the last
        /// entry is the "&lt;New&gt;" placeholder.
        /// </summary>
        private static string[] Listed(Control tool) => Get<ListBox>(tool, "listBoxCoordinates").Items.Cast<object>().Select(o => o.ToString()).ToArray();

        /// <summary>
        /// Read again on every access, so it reflects targets created since the last call.
        /// </summary>
        private RsTarget[] NewTargets => _task.Targets.ToArray();

        /// <summary>
        /// The handler is looked up on InsertMoveInstructionTool. Invoke therefore needs the tool
        /// to be that type or derived from it, and CreateTargetTool instances are passed here.
        /// </summary>
        private static void Call(Control tool, string handler, object sender, System.EventArgs e) =>
            typeof(InsertMoveInstructionTool).GetMethod(handler, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(tool, new[] { sender, e });

        [Fact]
        public void CreateTargetMakesTargetsInTheWorkObjectAtTheWorldPositions()
        {
            var tool = Open<CreateTargetTool>();
            Assert.Equal("Create Target", tool.Caption);
            // Create stays disabled until at least one position is in the list.
            Assert.False(tool.CreateButton.Enabled);
            Add(tool, 100, 0, 0);
            Add(tool, 200, 0, 0);
            Assert.True(tool.CreateButton.Enabled);
            tool.CreateButton.PerformClick();

            Assert.Equal(new[] { "Target_10", "Target_20" }, NewTargets.Select(t => t.Name));
            Assert.All(NewTargets, t => Assert.Same(_wobj1, t.WorkObject));
            // Targets are stored relative to wobj1 in metres: 100 mm world minus the 1000 mm frame
            // offset gives -0.9, and 200 mm gives -0.8.
            Assert.Equal(-0.9, NewTargets[0].Frame.Matrix.Translation.x, 6);
            Assert.Equal(-0.8, NewTargets[1].Frame.Matrix.Translation.x, 6);
            // Create Target makes targets only; it adds no instructions to the path.
            Assert.Empty(_path.Instructions);
            // The list is cleared and the next free name offered.
            Assert.Single(Listed(tool));
            Assert.Equal("Target_30", Get<TextBox>(tool, "textBoxTargetName").Text);
            _host.UpdateCommands();
            // The button state is recomputed only when the host updates its commands, so the
            // update is needed before this check.
            Assert.False(tool.CreateButton.Enabled);
        }

        [Fact]
        public void InsertMoveInstructionAppendsAMovePerTargetToThePath()
        {
            // A move already in the path is skipped below by Skip(1), which checks that the new
            // moves are appended after existing instructions.
            _path.Instructions.Add(new RsMoveInstruction { Name = "MoveJ" });
            var tool = Open<InsertMoveInstructionTool>();
            Assert.Same(_path, Get<ComboBox>(tool, "comboBoxPathProcedure").SelectedItem);
            Get<CheckBox>(tool, "checkBoxMoveInstr").Checked = true; // the last Create may have left it off
            Add(tool, 100, 0, 0);
            Add(tool, 200, 0, 0);
            tool.CreateButton.PerformClick();

            RsMoveInstruction[] moves = _path.Instructions.Skip(1).Cast<RsMoveInstruction>().ToArray();
            Assert.Equal(2, moves.Length);
            for (int i = 0; i < 2; i++)
            {
                Assert.Equal("MoveL", moves[i].Name);
                // Each move's ToPoint names the target created for it, in the same order as the
                // listed positions.
                Assert.Equal(NewTargets[i].Name, moves[i].GetToPointArgument().Value);
                // tool0 and wobj1 come from the task's active tool and the work object set in the
                // constructor.
                Assert.Equal("tool0", moves[i].GetToolArgument().Value);
                Assert.Equal("wobj1", moves[i].InstructionArguments["WObj"].Value);
            }
        }

        [Fact]
        public void ReferenceConversionAndWorkObjectChange()
        {
            var tool = Open<CreateTargetTool>();
            var reference = Get<ReferenceComboBox>(tool, "referenceComboBox");
            // World: 100 mm in world is -900 mm in wobj1.
            Add(tool, 100, 0, 0);
            // World reference, index 0: 100 - 1000 gives -900 mm in wobj1.
            Assert.Equal("-900.00, 0.00, 0.00", Listed(tool)[0]);
            // Work object reference: the values are in wobj1.
            reference.SelectedIndex = 1;
            Add(tool, 50, 0, 0);
            // Index 1 is the work-object reference, so 50 mm is kept as is; it lies at 1050 mm in
            // world.
            Assert.Equal("50.00, 0.00, 0.00", Listed(tool)[1]);
            // UCS turned 90 deg about Z at 0, 500, 0 mm: its X is world Y.
            var ucs = (RefCoordSysItem)reference.Items[2];
            // Matrix4 takes a translation in metres and Euler angles in radians. The UCS origin is
            // at world (0, 500, 0) mm and its X axis is world Y.
            ucs.Transform.Matrix = new Matrix4(new Vector3(0, 0.5, 0), new Vector3(0, 0, System.Math.PI / 2));
            reference.SelectedIndex = 2;
            Add(tool, 100, 0, 0);
            // UCS (100, 0, 0) lies at world (0, 600, 0) mm, which is (-1000, 600, 0) in wobj1.
            Assert.Equal("-1000.00, 600.00, 0.00", Listed(tool)[2]);

            // Selecting a position shows it in the current reference (UCS).
            var list = Get<ListBox>(tool, "listBoxCoordinates");
            list.SelectedIndex = 0;
            Vector3 shown = Get<PositionControl>(tool, "positionControl").Value;
            // Entry 0 is at world (0.1, 0, 0) m. Taken from the UCS origin that is (0.1, -0.5, 0),
            // and turned -90 degrees about Z it becomes (-0.5, -0.1) in the UCS.
            Assert.Equal(-0.5, shown.x, 6);
            Assert.Equal(-0.1, shown.y, 6);

            // Another work object: the positions keep their world place.
            var combo = Get<ComboBox>(tool, "comboBoxWorkObject");
            combo.SelectedItem = _task.DataDeclarations["wobj0"];
            // After the switch the list shows the same world points in wobj0: 100, 1050 and (0,
            // 600).
            Assert.Equal(new[] { "100.00, 0.00, 0.00", "1050.00, 0.00, 0.00", "0.00, 600.00, 0.00" }, Listed(tool).Take(3));
            tool.CreateButton.PerformClick();
            // Targets are created in the work object chosen in the combo box, not in the task's
            // active one.
            Assert.All(NewTargets, t => Assert.Equal("wobj0", t.WorkObject.Name));
        }

        [Fact]
        public void ListEditsModifyAndRemovePositions()
        {
            var tool = Open<CreateTargetTool>();
            var list = Get<ListBox>(tool, "listBoxCoordinates");
            var add = Get<Button>(tool, "addCoordinatesButton");
            // Markers are counted relative to the number already present, because the graphics may
            // hold items from other sources.
            var markers = GraphicControl.ActiveGraphicControl.TemporaryGraphics.Items;
            int before = markers.Count;
            Add(tool, 100, 0, 0);
            Add(tool, 200, 0, 0);
            // A point picked in the graphics is added as well.
            Get<PositionControl>(tool, "positionControl").PerformPick(new Vector3(1.25, 0, 0));
            Assert.Equal(new[] { "-900.00, 0.00, 0.00", "-800.00, 0.00, 0.00", "250.00, 0.00, 0.00", "<New>" }, Listed(tool));
            // After each add the selection moves to the "<New>" entry, so the next press adds
            // again.
            Assert.Equal(3, list.SelectedIndex);
            Assert.Equal(before + 9, markers.Count); // a frame of three lines per position
            Assert.Equal("Add", add.Text);

            // An earlier position selected: the button modifies it.
            list.SelectedIndex = 0;
            Assert.Equal("Modify", add.Text);
            // World 300 mm becomes -700 mm in wobj1 and replaces the selected entry instead of
            // adding one.
            Add(tool, 300, 0, 0);
            Assert.Equal("-700.00, 0.00, 0.00", Listed(tool)[0]);

            // Delete removes the selected position, never the new entry.
            Call(tool, "listBoxCoordinates_KeyDown", list, new KeyEventArgs(Keys.Delete));
            Assert.Equal(new[] { "-800.00, 0.00, 0.00", "250.00, 0.00, 0.00", "<New>" }, Listed(tool));
            list.SelectedIndex = 2;
            Call(tool, "listBoxCoordinates_KeyDown", list, new KeyEventArgs(Keys.Delete));
            // With "<New>" selected the Delete key leaves all three items.
            Assert.Equal(3, list.Items.Count);

            // Clear empties the list and removes the markers.
            tool.ClearButton.PerformClick();
            Assert.Equal(new[] { "<New>" }, Listed(tool));
            Assert.Equal(before, markers.Count);
            Assert.False(tool.CreateButton.Enabled);
        }

        [Fact]
        public void TargetNamesComeFromTheNamingService()
        {
            // Target_10 is already declared, so the naming service offers Target_20 first.
            _task.DataDeclarations.Add(new RsRobTarget { Name = "Target_10" });
            var tool = Open<CreateTargetTool>();
            var name = Get<TextBox>(tool, "textBoxTargetName");
            Assert.Equal("Target_20", name.Text);

            // A taken (in any letter case) or invalid name is replaced on leaving the box; a free valid one is kept.
            foreach (string taken in new[] { "Target_10", "TARGET_10" })
            {
                name.Text = taken;
                // The Leave handler runs the name check that focus leaving the box would trigger.
                Call(tool, "textBoxTargetName_Leave", name, System.EventArgs.Empty);
                Assert.Equal("Target_20", name.Text);
            }
            name.Text = "Pick_A";
            Call(tool, "textBoxTargetName_Leave", name, System.EventArgs.Empty);
            Assert.Equal("Pick_A", name.Text);

            Add(tool, 0, 0, 0);
            Add(tool, 0, 0, 100);
            tool.CreateButton.PerformClick();
            // The first target takes the typed name, and the next one takes the next free service
            // name, Target_20.
            Assert.Equal(new[] { "Pick_A", "Target_20" }, NewTargets.Select(t => t.Name));
        }

        [Fact]
        public void FromTheContextMenuTheSelectedWorkObjectIsChosenAndShown()
        {
            CommandBarButton ctx = CommandBarButton.FromID("CreateTargetCtx");
            // The command has no handler of its own here, so the test subscribes one that opens
            // the tool; the selected wobj0 must then be picked up by the tool.
            ctx.ExecuteCommand += OpenCreateTarget;
            Options.SetValue("RobotStudio", "InsertMoveInstruction.MoreLessButton", true);
            Selection.SelectedObjects.Add(_task.DataDeclarations["wobj0"]);
            ctx.Execute();
            ctx.ExecuteCommand -= OpenCreateTarget;
            var tool = (CreateTargetTool)_host.ToolPane.Controls[0];
            Assert.Equal("wobj0", Get<ComboBox>(tool, "comboBoxWorkObject").Text);
            // With the MoreLessButton option set, the tool opens with its extra panel shown.
            Assert.True(Get<Panel>(tool, "panelMore").Visible);

            // After a teach command the name box moves on past the name it used.
            Assert.Equal("Target_10", Get<TextBox>(tool, "textBoxTargetName").Text);
            CommandBarButton teach = CommandBarButton.FromID("TeachTarget");
            // Stands in for a teach by declaring the name the box currently offers; the tool must
            // react by offering the next free one.
            ExecuteCommandEventHandler taught = (s, e) => _task.DataDeclarations.Add(new RsRobTarget { Name = "Target_10" });
            teach.ExecuteCommand += taught;
            teach.Execute();
            teach.ExecuteCommand -= taught;
            Assert.Equal("Target_20", Get<TextBox>(tool, "textBoxTargetName").Text);
        }

        private void OpenCreateTarget(object sender, ExecuteCommandEventArgs e) => Open<CreateTargetTool>();

        [Fact]
        public void DefaultDataWarningIsSuspendedOrStopped()
        {
            ShellTaskDialog.Warnings.Clear();
            // With wobj0 active as well as tool0, both default data names appear in the single
            // warning text.
            _task.ActiveWorkObject = (RsWorkObject)_task.DataDeclarations["wobj0"];
            var tool = Open<InsertMoveInstructionTool>();
            // Open answered OK without "do not warn again", so exactly one warning was shown.
            Assert.Contains("tool0, wobj0", ShellTaskDialog.Warnings.Single());
            Get<CheckBox>(tool, "checkBoxMoveInstr").Checked = true;
            // Answered: suspended for the tool, so refilling the task (renamed) does not ask again.
            Assert.True(Notifications.IsSuspended("InsertMoveInstructionTool"));
            _task.Name = "T_ROB2";
            // Renaming the task makes the tool fill its task list again, which would warn again if
            // the notification were not suspended.
            Assert.Equal("T_ROB2", Get<ComboBox>(tool, "comboBoxTask").Text);
            Assert.Single(ShellTaskDialog.Warnings);
            // Without a path to insert into the tool closes; closing without Create resumes it.
            _task.PathProcedures.Remove(_path);
            // Removing the only path leaves nothing to insert into, so the tool disposes itself
            // and resumes the notification.
            Assert.True(tool.IsDisposed);
            Assert.False(Notifications.IsSuspended("InsertMoveInstructionTool"));
            _task.PathProcedures.Add(_path);

            // "Do not warn me again" turns the warning off through the option.
            ShellTaskDialog.AnswerWarning(DialogResult.OK, true);
            // A tool that is only constructed and disposed is enough to show the warning; answered
            // with "do not warn again", it writes the option off.
            new InsertMoveInstructionTool().Dispose();
            Assert.False((bool)Options.GetValue("RobotStudio", "Rapid.NotificationDefaultDataUsage"));
            Assert.Equal(2, ShellTaskDialog.Warnings.Count);
            new InsertMoveInstructionTool().Dispose();
            // The option is now off, so the count stays at 2.
            Assert.Equal(2, ShellTaskDialog.Warnings.Count);
        }
    }
}

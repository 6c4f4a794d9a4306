/*
 * Tests for the task-frame editor: each test clears the shared selection, starts the host, selects
 * the first controller and shows a ModifyControllerWorldTool in the host. Tests drive the tool
 * only through its child controls. They find the position and orientation boxes, type values into
 * them, press Apply and read the first task's Frame back. Selection is static and shared, so a
 * test reselects the station and then the controller to make the tool reload its fields. Boxes
 * show millimetres and degrees while frames hold metres and radians: 100 in a box is 0.1 in the
 * frame.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ABB.Robotics.Math;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Stations;
using ABB.Robotics.RobotStudio.Stations.Forms;
using HostStandIn;
using RobotStudio.Services.Controller;
using ValleTia.ElementToolControls;
using Xunit;

namespace Tests
{
    public class ModifyTaskFramesTests
    {
        /// <summary>
        /// Degrees-to-radians factor, used because AssertFrame and the Matrix4 rotation vectors
        /// work in radians.
        /// </summary>
        private const double Deg = Math.PI / 180;
        private readonly HostWindow _host;
        private readonly Station _station;
        private readonly RsIrc5Controller _controller;
        private readonly RsTask _task;

        /// <summary>
        /// The selection is cleared before the host starts so that a selection left by an earlier
        /// test cannot drive the new tool.
        /// </summary>
        public ModifyTaskFramesTests()
        {
            Selection.SelectedObjects.Clear();
            _host = TestHost.Start();
            _station = Station.ActiveStation;
            // Every test in this class works on the first controller and its first task.
            _controller = _station.Irc5Controllers[0];
            _task = _controller.Tasks[0];
        }

        private static void Select(object o)
        {
            Selection.SelectedObjects.Clear();
            Selection.SelectedObjects.Add(o);
        }

        /// <summary>
        /// The controller must be selected before the tool is shown, because the tool reads its
        /// caption, enabled state and fields from the selection; DoEvents lets the tool finish its
        /// layout and first refresh before any control is read.
        /// </summary>
        private ModifyControllerWorldTool Open()
        {
            Select(_controller);
            var tool = new ModifyControllerWorldTool();
            _host.ShowTool(tool);
            Application.DoEvents();
            return tool;
        }

        /// <summary>
        /// Assumes exactly one child of type T, whose first child holds the NumericUpDown boxes in
        /// X, Y, Z order; Single throws if the tool has none or several such controls.
        /// </summary>
        private static NumericUpDown[] Boxes<T>(Control tool) where T : Control =>
            tool.Controls.OfType<T>().Single().Controls[0].Controls.OfType<NumericUpDown>().ToArray();

        /// <summary>
        /// Rounds to three decimals so that a frame value such as 0.1 m, shown as 99.9999…, still
        /// compares equal to 100.
        /// </summary>
        private static double[] Shown<T>(Control tool) where T : Control =>
            Boxes<T>(tool).Select(b => Math.Round((double)b.Value, 3)).ToArray();

        /// <summary>
        /// Fills only as many boxes as values are given: Enter&lt;PositionControl&gt;(tool, 50)
        /// sets X alone and leaves Y and Z as they were shown.
        /// </summary>
        private static void Enter<T>(Control tool, params double[] values) where T : Control
        {
            NumericUpDown[] boxes = Boxes<T>(tool);
            for (int i = 0; i < values.Length; i++) boxes[i].Value = (decimal)values[i];
        }

        private static ReferenceComboBox Reference(Control tool) => tool.Controls.OfType<ReferenceComboBox>().Single();
        /// <summary>
        /// The filter leaves out the reference combo so that Single finds only the task combo.
        /// </summary>
        private static ComboBox Tasks(Control tool) => tool.Controls.OfType<ComboBox>().Single(c => !(c is ReferenceComboBox));

        /// <summary>Chooses an entry of the task combo as the user does (the choice is committed).</summary>
        private static void ChooseTask(Control tool, int index)
        {
            ComboBox combo = Tasks(tool);
            combo.SelectedIndex = index;
            typeof(ComboBox).GetMethod("OnSelectionChangeCommitted", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(combo, new object[] { EventArgs.Empty });
        }

        /// <summary>
        /// Checks translation in metres and only the Z Euler angle, to six decimals, because every
        /// test here turns frames about Z only.
        /// </summary>
        private static void AssertFrame(Matrix4 frame, double x, double y, double z, double rzDeg)
        {
            Assert.Equal(x, frame.Translation.x, 6);
            Assert.Equal(y, frame.Translation.y, 6);
            Assert.Equal(z, frame.Translation.z, 6);
            Assert.Equal(rzDeg * Deg, frame.EulerZYX.z, 6);
        }

        [Fact]
        public void ApplyMovesTheTaskFrameToThePoseEnteredInWorld()
        {
            var tool = Open();
            // The caption ends with the controller's system name.
            Assert.Equal("Modify Task Frames : System1", tool.Caption);
            Assert.Equal(new double[] { 0, 0, 0 }, Shown<PositionControl>(tool));
            // This system is not a single-motion-task system, so the task combo stays hidden.
            Assert.False(Tasks(tool).Visible);

            Enter<PositionControl>(tool, 100, 200, 0);
            Enter<OrientationControl>(tool, 0, 0, 90);
            tool.ApplyButton.PerformClick();
            // 100 and 200 mm become 0.1 and 0.2 m, and 90 degrees about Z is stored as π/2.
            AssertFrame(_task.Frame, 0.1, 0.2, 0, 90);
            Assert.Equal("Task frames updated <System1>", Logger.Messages.Last().Text);

            // Apply again without an edit does nothing.
            _task.Frame = Matrix4.Identity;
            // The message count is taken so that a second Apply can be shown to log nothing.
            int logged = Logger.Messages.Count;
            tool.ApplyButton.PerformClick();
            Assert.Equal(Matrix4.Identity, _task.Frame);
            Assert.Equal(logged, Logger.Messages.Count);

            // Without a controller the tool is disabled; selecting it again shows its frame.
            _task.Frame = new Matrix4(new Vector3(0.1, 0.2, 0), new Vector3(0, 0, 90 * Deg));
            // With the station selected there is no controller, so the tool is disabled and the
            // system name in the caption is empty.
            Select(_station);
            Assert.False(tool.Enabled);
            Assert.Equal("Modify Task Frames : ", tool.Caption);
            Select(_controller);
            Assert.True(tool.Enabled);
            // Reselecting the controller reloads the fields: the frame's 0.1 and 0.2 m read back
            // as 100 and 200 mm.
            Assert.Equal(new double[] { 100, 200, 0 }, Shown<PositionControl>(tool));
            Assert.Equal(new double[] { 0, 0, 90 }, Shown<OrientationControl>(tool));
        }

        [Fact]
        public void ValuesAreShownAndAppliedRelativeToTheChosenReference()
        {
            // The task frame is set before the tool opens so the first refresh shows it.
            _task.Frame = new Matrix4(new Vector3(0.1, 0.2, 0), new Vector3(0, 0, 90 * Deg));
            var tool = Open();
            ReferenceComboBox reference = Reference(tool);
            Assert.Equal(new[] { "World", "UCS", "Local" }, reference.Items.Cast<object>().Select(i => i.ToString()));

            // UCS: the fields show the frame in the user's frame, and entered values are taken there.
            var ucs = (UcsRefCoordSys)reference.Items[1];
            // UCS is moved 0.1 m along world X, so the task frame at world (0.1, 0.2, 0) reads as
            // (0, 200, 0) mm in it.
            ucs.Transform.Matrix = new Matrix4(new Vector3(0.1, 0, 0), new Vector3(0, 0, 0));
            reference.SelectedIndex = 1;
            Assert.Equal(new double[] { 0, 200, 0 }, Shown<PositionControl>(tool));
            // X = 50 mm in UCS is 0.1 + 0.05 = 0.15 m in world; Y stays 0.2 because only X is
            // entered.
            Enter<PositionControl>(tool, 50);
            tool.ApplyButton.PerformClick();
            AssertFrame(_task.Frame, 0.15, 0.2, 0, 90);

            // Local: relative to the task frame itself, which is turned 90 degrees about Z.
            reference.SelectedIndex = 2;
            // Relative to itself the frame is at the origin, so every position box reads zero.
            Assert.Equal(new double[] { 0, 0, 0 }, Shown<PositionControl>(tool));
            // Local X points along world +Y after the 90 degree turn, so 100 mm in local X moves
            // the frame from y 0.2 to y 0.3 and leaves x at 0.15.
            Enter<PositionControl>(tool, 100);
            tool.ApplyButton.PerformClick();
            AssertFrame(_task.Frame, 0.15, 0.3, 0, 90);

            // World again shows the frame itself.
            reference.SelectedIndex = 0;
            // Back in World the fields show the accumulated result of both applies, 0.15 and 0.3
            // m.
            Assert.Equal(new double[] { 150, 300, 0 }, Shown<PositionControl>(tool));
        }

        [Fact]
        public void SingleMotionTaskSystemsChooseTheTaskFrameToMove()
        {
            // A second task with a different frame makes the all-tasks view ambiguous.
            var second = new RsTask { Name = "T_ROB2" };
            _controller.Tasks.Add(second);
            _task.Frame = new Matrix4(new Vector3(0.1, 0, 0), new Vector3(0, 0, 0));
            second.Frame = new Matrix4(new Vector3(0, 0.5, 0), new Vector3(0, 0, 0));
            // The multi-move type is set before Open, because the tool decides at refresh whether
            // to show the task combo.
            VcManager.GetConfigData(_controller).MultiMoveType = VcConfigurationData.MultiMoveOptionType.SingleMotionTask;
            var tool = Open();
            // label1 carries the explanatory text that changes with the task choice.
            Control label = tool.Controls["label1"];

            ComboBox tasks = Tasks(tool);
            Assert.True(tasks.Visible);
            Assert.Equal(new[] { "All task frames", "T_ROB1", "T_ROB2" }, tasks.Items.Cast<string>());
            // All tasks with different frames: the values are ambiguous and shown as zero.
            Assert.Equal(new double[] { 0, 0, 0 }, Shown<PositionControl>(tool));
            Assert.Equal("The task frame is relative to the station world", label.Text);

            // Index 2 is T_ROB2, shown at its own frame (0, 0.5, 0) m.
            ChooseTask(tool, 2);
            Assert.Equal(new double[] { 0, 500, 0 }, Shown<PositionControl>(tool));
            Assert.Equal("Modify task frame", label.Text);
            Enter<PositionControl>(tool, 0, 500, 300);
            tool.ApplyButton.PerformClick();
            AssertFrame(second.Frame, 0, 0.5, 0.3, 0);
            // Applying with one task chosen leaves the other task's frame untouched.
            AssertFrame(_task.Frame, 0.1, 0, 0, 0);

            // The all-tasks entry moves every task frame.
            ChooseTask(tool, 0);
            // The boxes were reset to zeros for the ambiguous all-tasks view, so entering X = 200
            // gives the pose (0.2, 0, 0), and that whole pose replaces both frames: T_ROB2 loses
            // its y 0.5 and z 0.3.
            Enter<PositionControl>(tool, 200);
            tool.ApplyButton.PerformClick();
            AssertFrame(_task.Frame, 0.2, 0, 0, 0);
            AssertFrame(second.Frame, 0.2, 0, 0, 0);
            ChooseTask(tool, 0);
            // Now that both frames are equal, the all-tasks view is no longer ambiguous and shows
            // their common value.
            Assert.Equal(new double[] { 200, 0, 0 }, Shown<PositionControl>(tool));
            // Without a controller the tool is off.
            ChooseTask(tool, 2);
            Select(_station);
            Assert.False(tool.Enabled);

            // Other systems have no task combo.
            VcManager.GetConfigData(_controller).MultiMoveType = VcConfigurationData.MultiMoveOptionType.SingleTasks;
            // Selecting the station and then the controller forces a refresh that picks up the new
            // multi-move type.
            Select(_station);
            Select(_controller);
            // The combo captured earlier is the same control instance, now hidden.
            Assert.False(tasks.Visible);
        }

        [Fact]
        public void ATaskFrameMovedByAMechanismOfTheStationCannotBeModified()
        {
            var track = new Mechanism(MechanismType.ExternalAxis, JointType.Linear) { Name = "Track" };
            var trackUnit = new RsMechanicalUnit { Name = "TRACK_1", Mechanism = track, MechanicalUnitType = MechanicalUnitType.Single };
            _controller.MechanicalUnits.Add(trackUnit);
            // The first mechanical unit's base frame is moved by the track unit, which blocks
            // editing only while the track's mechanism is in the station.
            _controller.MechanicalUnits[0].BaseFrameMovedBy = trackUnit;
            _station.GraphicComponents.Add(track);
            var tool = Open();
            Assert.False(tool.Enabled);
            Assert.Equal("The task frame cannot be modified for a task whose mechanism moves the task frame.", tool.Controls["label1"].Text);

            // A mechanism that is not part of the station is ignored.
            _station.GraphicComponents.Remove(track);
            // Selecting the station and then the controller makes the tool check the station's
            // components again.
            Select(_station);
            Select(_controller);
            Assert.True(tool.Enabled);
            Assert.Equal("The task frame is relative to the station world", tool.Controls["label1"].Text);
        }
    }
}

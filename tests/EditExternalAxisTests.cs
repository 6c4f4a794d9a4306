/*
 * Drives EditExternalAxisTool, which shows and edits the external axis values of the selected
 * robtargets or jointtargets and jogs the units behind those axes. The constructor gives the first
 * task a linear track, unit TRACK (eax_a, in box 1), and two robtargets whose eax_a is 500. A test
 * changes the selection and then calls Idle, because the tool follows the selection on the host's
 * idle call. It then reads the numbered boxes, clicks Apply or arrow buttons, or holds jog
 * buttons. Holding is done with reflected mouse events and a timed message pump.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Environment;
using ABB.Robotics.RobotStudio.Stations;
using ABB.Robotics.RobotStudio.Stations.Forms;
using HostStandIn;
using ValleTia.ElementToolControls;
using Xunit;

namespace Tests
{
    public class EditExternalAxisTests : IDisposable
    {
        private readonly HostWindow _host;
        private readonly RsIrc5Controller _controller;
        private readonly RsTask _task;
        private readonly Mechanism _track;
        private readonly RsMechanicalUnit _trackUnit;
        /// <summary>
        /// Both targets start with eax_a 500, so the constructor's selection shows a single value.
        /// </summary>
        private readonly RsTarget _t1, _t2;
        private EditExternalAxisTool _tool;

        public EditExternalAxisTests()
        {
            Selection.SelectedObjects.Clear();
            _host = TestHost.Start();
            _controller = Station.ActiveStation.Irc5Controllers[0];
            _task = _controller.Tasks[0];
            // A linear track beside the robot: its joint is logical axis 7, eax_a.
            _track = new Mechanism(MechanismType.ExternalAxis, JointType.Linear) { Name = "Track", Task = _task };
            _trackUnit = new RsMechanicalUnit { Name = "TRACK", Mechanism = _track, MechanicalUnitType = MechanicalUnitType.Single };
            _controller.MechanicalUnits.Add(_trackUnit);
            _t1 = Target("Target_10", 500);
            _t2 = Target("Target_20", 500);
        }

        private RsTarget Target(string name, double eaxA)
        {
            // The robtarget data is declared in the task before a target in the active work object
            // wraps it. Its eax_a is in millimetres.
            var data = new RsRobTarget { Name = name };
            SetEaxA(data, eaxA);
            _task.DataDeclarations.Add(data);
            var target = new RsTarget(_task.ActiveWorkObject, data);
            _task.Targets.Add(target);
            return target;
        }

        private static void SetEaxA(RsRobTarget data, double value)
        {
            // Reads all external axis values, changes only eax_a and writes the whole set back, so
            // the other five keep their values.
            ExternalAxisValues eax = data.GetExternalAxes(false);
            eax.Eax_a = value;
            data.SetExternalAxes(eax, false);
        }

        private static double EaxA(RsTarget t) => t.RobTarget.GetExternalAxes(false).Eax_a;

        private static void Idle()
        {
            // Mono's DoEvents does not raise Application.Idle: the test makes the host's idle call.
            Application.DoEvents();
            UIEnvironment.RaiseIdle();
        }

        /// <summary>
        /// Unlike the AutoPath tests, the tool is shown first and the selection is made afterwards,
        /// followed by an idle call.
        /// </summary>
        private void Open(params object[] selected)
        {
            _tool = new EditExternalAxisTool();
            _host.ShowTool(_tool);
            Select(selected);
        }

        private static void Select(params object[] selected)
        {
            Selection.SelectedObjects.Clear();
            foreach (object o in selected) Selection.SelectedObjects.Add(o);
            Idle();
        }

        private RsMoveInstruction Move(RsPathProcedure path, string argument, string data)
        {
            var move = new RsMoveInstruction { Name = "Move " + data };
            move.InstructionArguments.Add(new RsInstructionArgument(argument, data));
            path.Instructions.Add(move);
            return move;
        }

        private RsPathProcedure Path(string name, string module)
        {
            var path = new RsPathProcedure(name) { ModuleName = module };
            _task.PathProcedures.Add(path);
            return path;
        }

        public void Dispose() => _tool?.CloseTool();

        /// <summary>
        /// Looks only at the tool's direct children. A missing name gives null, which fails only
        /// when the result is used.
        /// </summary>
        private T Ctl<T>(string name) where T : Control => (T)_tool.Controls[name];
        /// <summary>
        /// Boxes are numbered from 1. Box 1 shows eax_a and box 2 eax_b.
        /// </summary>
        private NumericTextBox Box(int i) => Ctl<NumericTextBox>("numericTextBox" + i);

        private static void Hold(Button button, int ms)
        {
            // OnMouseDown and OnMouseUp are protected, so reflection calls them on the button as a
            // user's press would. The messages pumped in between let the jog run for ms
            // milliseconds. With 0 the release follows the press with no pumping at all.
            MethodInfo down = typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance);
            MethodInfo up = typeof(Control).GetMethod("OnMouseUp", BindingFlags.NonPublic | BindingFlags.Instance);
            var args = new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0);
            down.Invoke(button, new object[] { args });
            Pump(ms);
            up.Invoke(button, new object[] { args });
        }

        private static void Pump(int ms)
        {
            // Handles messages every 5 ms until the time is up, so timer ticks are delivered
            // during the hold.
            for (DateTime end = DateTime.Now.AddMilliseconds(ms); DateTime.Now < end; Thread.Sleep(5)) Application.DoEvents();
        }

        [Fact]
        public void ShowsSetsAndJogsTheTrackAxisOfTheSelectedTargets()
        {
            _tool = new EditExternalAxisTool();
            _host.ShowTool(_tool);
            // The user picks both targets in the host's object list.
            ListBox list = _host.ObjectList;
            // The rows are selected in the host's object list, not through the Selection API. This
            // checks that the tool follows what the host selects.
            for (int i = 0; i < list.Items.Count; i++)
                if (list.Items[i].ToString().Contains("(RsTarget)")) list.SetSelected(i, true);
            Idle();
            // The tool's selection keeps the order of the list.
            Assert.Equal(new object[] { _t1, _t2 }, _tool.Selection);
            // Two equal values show as one number in millimetres.
            Assert.Equal("500", Box(1).InnerTextBox.Text);
            Box(1).InnerTextBox.Text = "750";
            // Apply writes the box value into every selected target.
            _tool.ApplyButton.PerformClick();
            Assert.Equal(750, EaxA(_t1));
            Assert.Equal(750, EaxA(_t2));

            // Holding + jogs the track while held; the joint box follows it (mm).
            Hold(Ctl<Button>("buttonU1"), 300);
            Application.DoEvents();
            // The joint is read in metres.
            double moved = _track.GetJointValues()[0];
            Assert.True(moved > 0, "track at " + moved);
            // After 120 ms more, with any queued ticks handled, the joint has not changed, so
            // jogging stopped at the release.
            Thread.Sleep(120);
            Application.DoEvents();
            Assert.Equal(moved, _track.GetJointValues()[0]);
            // The joint box shows metres times 1000 with two decimals, formatted in the current
            // culture.
            Assert.Equal((moved * 1000).ToString("F2"), Ctl<TextBox>("textBoxJ1").Text);
            // One arrow copies the joint into the box, the other moves the track to the box.
            Ctl<Button>("buttonR1").PerformClick();
            // The box may differ by up to 0.01 mm from the joint.
            Assert.Equal(moved * 1000, Box(1).Value, 0.01);
            Box(1).InnerTextBox.Text = "250";
            Ctl<Button>("buttonL1").PerformClick();
            // Typing 250 and pressing the left arrow moves the track to 0.25 m.
            Assert.Equal(0.25, _track.GetJointValues()[0], 9);
            Assert.Equal(250.0.ToString("F2"), Ctl<TextBox>("textBoxJ1").Text);
            // Clear shows the joint as it was when the targets were selected.
            Select(_t1, _t2);
            // Reselecting records the joint at 0.25 m. The track is then moved to 100 mm, and
            // Clear brings the display back to 250.00.
            Box(1).InnerTextBox.Text = "100";
            Ctl<Button>("buttonL1").PerformClick();
            _tool.ClearButton.PerformClick();
            Assert.Equal(250.0.ToString("F2"), Ctl<TextBox>("textBoxJ1").Text);
            // A jog button released before its first step has ended makes that one step.
            Hold(Ctl<Button>("buttonD1"), 0);
            Pump(200);
            // The expectation starts from 0.1 m, the position set by the 100 before Clear. So
            // Clear changed the shown text but not the track. One step down subtracts π/180 from
            // the joint value (about 0.01745).
            Assert.Equal(0.1 - Math.PI / 180, _track.GetJointValues()[0], 9);
        }

        [Fact]
        public void SelectionFilterFollowsInstructionsAndModuleScope()
        {
            // Target_10 is global in Module1 (500); Module2 holds a local one of the same name (100).
            var local = new RsRobTarget { Name = "Target_10", ModuleName = "Module2", Local = true };
            SetEaxA(local, 100);
            _task.DataDeclarations.Add(local);
            RsPathProcedure inModule2 = Path("Path_20", "Module2");
            RsPathProcedure inModule3 = Path("Path_30", "Module3");
            // The lower-case name still resolves, and to Module2's local declaration rather than
            // the global one, as the 100 shown below proves.
            RsMoveInstruction moveLocal = Move(inModule2, "ToPoint", "target_10");
            Move(inModule3, "ToPoint", "Target_10");
            // A CirPoint argument counts as a target too, which brings Target_20 into Path_30's
            // selection.
            Move(inModule3, "CirPoint", "Target_20");
            var jointTarget = new RsJointTarget { Name = "jpos10" };
            var eax = jointTarget.GetExternalAxes(false);
            eax.Eax_a = 300;
            jointTarget.SetExternalAxes(eax, false);
            _task.DataDeclarations.Add(jointTarget);
            RsMoveInstruction moveAbsJ = Move(inModule2, "ToJointPos", "jpos10");

            Open(moveLocal);
            Assert.Equal("100", Box(1).InnerTextBox.Text);
            // A path stands for the targets of its instructions, found from its module's scope.
            Select(inModule3);
            // Module3 declares no local Target_10, so the global Target_10 with 500 is used.
            Assert.Equal("500", Box(1).InnerTextBox.Text);
            Box(1).InnerTextBox.Text = "650";
            _tool.ApplyButton.PerformClick();
            // Apply reaches both global targets and leaves the local one at 100.
            Assert.Equal(new[] { 650.0, 650.0, 100.0 }, new[] { EaxA(_t1), EaxA(_t2), local.GetExternalAxes(false).Eax_a });

            Select(moveAbsJ);
            // A ToJointPos argument selects the jointtarget, whose eax_a of 300 is shown.
            Assert.Equal("300", Box(1).InnerTextBox.Text);
            Assert.True(_tool.Enabled && _tool.ApplyButton.Enabled);
            // Robtargets and jointtargets together are not edited.
            Select(moveAbsJ, _t1);
            Assert.False(_tool.Enabled);
            Assert.False(_tool.ApplyButton.Enabled);
        }

        [Fact]
        public void AmbiguousUndefinedAndUnbackedAxes()
        {
            RsTarget other = Target("Target_30", 600);
            Open(_t1, other);
            // Different values (500 and 600) show as dots, and the box stays editable.
            Assert.Equal("......", Box(1).InnerTextBox.Text);
            Assert.True(Box(1).Enabled);
            // Apply leaves an ambiguous axis that was not edited at each target's own value.
            _tool.ApplyButton.PerformClick();
            Assert.Equal(new[] { 500.0, 600.0 }, new[] { EaxA(_t1), EaxA(other) });

            // A target without values shows 9E+9; only the track's axis is enabled.
            RsTarget unset = new RsTarget(_task.ActiveWorkObject, new RsRobTarget { Name = "Target_40" });
            _task.DataDeclarations.Add(unset.RobTarget);
            Select(unset);
            Assert.Equal("9E+9", Box(1).InnerTextBox.Text);
            // Only box 1 has an active unit behind it, so the other five axes are disabled.
            Assert.Equal(new[] { true, false, false, false, false, false }, Enumerable.Range(1, 6).Select(i => Box(i).Enabled));
            Assert.False(Ctl<Button>("buttonU2").Enabled);

            // A deactivated unit backs no axis.
            _trackUnit.ActivationMode = MechanicalUnitActivationMode.Inactive;
            // After the unit is deactivated, the idle call lets the tool see the change.
            Idle();
            Assert.False(Box(1).Enabled);
            Assert.False(Ctl<Button>("buttonU1").Enabled);
            // The unit is made active again so the steps below have a backed axis.
            _trackUnit.ActivationMode = MechanicalUnitActivationMode.Active;

            // An instruction naming data that is not a robtarget makes every axis invalid.
            RsMoveInstruction broken = Move(Path("Path_40", "Module1"), "ToPoint", "NoSuchTarget");
            Select(_t1, broken);
            // All six boxes become read-only and disabled, and Apply is turned off.
            Assert.All(Enumerable.Range(1, 6), i => Assert.True(Box(i).ReadOnly && !Box(i).Enabled));
            Assert.False(_tool.ApplyButton.Enabled);
        }

        [Fact]
        public void ConveyorAxisJogsTheConnectedConveyor()
        {
            // A unit without mechanism that a conveyor is connected to: its axis is eax_b.
            _controller.MechanicalUnits.Add(new RsMechanicalUnit { Name = "CNV1", MechanicalUnitType = MechanicalUnitType.Single });
            Open(_t1);
            // CNV1 has neither a mechanism nor a connected conveyor yet, so box 2 stays disabled.
            Assert.False(Box(2).Enabled);
            // A unit with neither backs no axis, with several tasks too.
            var second = new RsTask { Name = "T_ROB2" };
            _controller.Tasks.Add(second);
            Select(_t1);
            Assert.True(Box(1).Enabled && !Box(2).Enabled);
            _controller.Tasks.Remove(second);

            var conveyor = new Conveyor { Name = "Conveyor" };
            Station.ActiveStation.GraphicComponents.Add(conveyor);
            // The conveyor is connected to this controller under the name CNV1, which gives eax_b
            // a unit to jog.
            conveyor.Connections.Add(new ConveyorConnection { Controller = _controller, MechanicalUnitName = "CNV1" });
            Select(_t2);
            Assert.True(Box(2).Enabled);
            Hold(Ctl<Button>("buttonU2"), 200);
            // Holding + on axis 2 moves the conveyor's layout position and leaves the track at 0.
            Assert.True(conveyor.Layout.Position > 0);
            Assert.Equal(0, _track.GetJointValues()[0]);
        }
    }
}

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
    public class EditExternalAxisTests
    {
        private readonly HostWindow _host;
        private readonly RsIrc5Controller _controller;
        private readonly RsTask _task;
        private readonly Mechanism _track;
        private readonly RsMechanicalUnit _trackUnit;
        private readonly RsTarget _t1, _t2;
        private EditExternalAxisTool _tool;

        public EditExternalAxisTests()
        {
            Selection.SelectedObjects.Clear();
            _host = Example.Program.Start();
            _host.Show();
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
            var data = new RsRobTarget { Name = name };
            SetEaxA(data, eaxA);
            _task.DataDeclarations.Add(data);
            var target = new RsTarget(_task.ActiveWorkObject, data);
            _task.Targets.Add(target);
            return target;
        }

        private static void SetEaxA(RsRobTarget data, double value)
        {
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

        private T Ctl<T>(string name) where T : Control => (T)_tool.Controls[name];
        private NumericTextBox Box(int i) => Ctl<NumericTextBox>("numericTextBox" + i);

        private static void Hold(Button button, int ms)
        {
            MethodInfo down = typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance);
            MethodInfo up = typeof(Control).GetMethod("OnMouseUp", BindingFlags.NonPublic | BindingFlags.Instance);
            var args = new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0);
            down.Invoke(button, new object[] { args });
            for (DateTime end = DateTime.Now.AddMilliseconds(ms); DateTime.Now < end; Thread.Sleep(5)) Application.DoEvents();
            up.Invoke(button, new object[] { args });
        }

        [Fact]
        public void ShowsSetsAndJogsTheTrackAxisOfTheSelectedTargets()
        {
            Open(_t1, _t2);
            Assert.Equal("500", Box(1).InnerTextBox.Text);
            Box(1).InnerTextBox.Text = "750";
            _tool.ApplyButton.PerformClick();
            Assert.Equal(750, EaxA(_t1));
            Assert.Equal(750, EaxA(_t2));

            Hold(Ctl<Button>("buttonU1"), 300);
            double moved = _track.GetJointValues()[0];
            Assert.True(moved > 0.02, "track at " + moved);
            Ctl<Button>("buttonR1").PerformClick();
            Assert.Equal(moved * 1000, Box(1).Value, 0);
            Ctl<Button>("buttonL1").PerformClick();
            Console.WriteLine(Ctl<TextBox>("textBoxJ1").Text);
        }
    }
}

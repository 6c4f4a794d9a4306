/*
 * Tests for the tool registration done by Setup and for the two jog commands it adds. The
 * constructor clears the shared selection, starts the host with the tools already registered, and
 * takes the robot mechanism of the first task. Commands are looked up by ID, and their enabled
 * state is read straight from the command or from the host's buttons after UpdateCommands.
 * Executing a command opens its tool in the host's tool pane, where the test finds the tool by
 * type.
 */
using System.Linq;
using System.Windows.Forms;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Environment;
using ABB.Robotics.RobotStudio.Stations;
using HostStandIn;
using Microsoft.Licensing;
using ValleTia.ElementToolControls;
using ValleTia.ObjectToolControls;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class SetupTests
    {
        private readonly HostWindow _host;
        private readonly Station _station;
        private readonly Mechanism _robot;

        public SetupTests()
        {
            Selection.SelectedObjects.Clear();
            _host = TestHost.Start();
            _station = Station.ActiveStation;
            _robot = _station.Irc5Controllers[0].Tasks[0].Mechanism;
        }

        private static bool Enabled(string id) => CommandBarButton.FromID(id).QueryEnabled();

        private static void Select(object o)
        {
            Selection.SelectedObjects.Clear();
            Selection.SelectedObjects.Add(o);
        }

        private T Open<T>(string id) where T : Control
        {
            // DoEvents lets the command's tool be created and placed in the tool pane before it is
            // searched for.
            CommandBarButton.FromID(id).Execute();
            Application.DoEvents();
            return _host.ToolPane.Controls.OfType<T>().Single();
        }

        [Fact]
        public void LicensedRegistrationIsRefusedAndRegistersNothing()
        {
            // The extra HostWindow from new HostWindow() is not the one TestHost.Start returns;
            // registering on it throws LicenseException and adds no command buttons.
            using (var host = new HostWindow())
            {
                Assert.Throws<LicenseException>(() => Setup.RegisterTools(host));
                Assert.Empty(host.CommandButtons);
            }
            // The refusal is also logged as an error that mentions the licence.
            Assert.Contains(Logger.Messages, m => m.Severity == LogMessageSeverity.Error && m.Text.Contains("licence"));
        }

        [Fact]
        public void FreeRegistrationAddsTheJogCommandsEnabledBySelection()
        {
            Assert.Equal(new[] { "ToolMechanismJointJog2", "ToolMechanismLinearJog2" }, _host.CommandButtons.Select(b => b.Name));
            // Buttons take their enabled state only from UpdateCommands, so it is called after
            // each selection change.
            _host.UpdateCommands();
            Assert.All(_host.CommandButtons, b => Assert.False(b.Enabled));
            Select(_robot);
            _host.UpdateCommands();
            Assert.All(_host.CommandButtons, b => Assert.True(b.Enabled));
            _host.CommandButtons.First().PerformClick();
            Assert.IsType<MechanismJointJogTool>(_host.ToolPane.Controls[0]);
        }

        [Fact]
        public void JointJogMovesTheJointOfTheSelectedMechanism()
        {
            Select(_robot);
            var tool = Open<MechanismJointJogTool>("ToolMechanismJointJog2");
            // Panels are searched for the box whose Tag is 0, the first joint.
            NumericUpDown joint1 = tool.Controls.OfType<Panel>().SelectMany(p => p.Controls.OfType<NumericUpDown>()).First(n => (int)n.Tag == 0);
            joint1.Value = 700;
            // A box value of 700 reads back as a joint value of 0.7, a factor of 1000.
            Assert.Equal(0.7, _robot.GetJointValues()[0], 6);
        }

        [Fact]
        public void LinearJogMovesTheTcpAlongWorldX()
        {
            _robot.Transform.Matrix = new ABB.Robotics.Math.Matrix4(new ABB.Robotics.Math.Vector3(0, 0, 0), new ABB.Robotics.Math.Vector3(0, 0, System.Math.PI / 2));
            // The task, not the mechanism, is selected; the linear jog finds the robot through it.
            Select(_robot.Task);
            var tool = Open<MechanismLinearJogTool>("ToolMechanismLinearJog2");
            double[] before = _robot.GetJointValues();
            Panel rowX = tool.Controls.OfType<Panel>().First(p => p.Controls.OfType<Label>().Any(l => l.Text.StartsWith("X")));
            // 100 in the X row becomes a 0.1 move along world X.
            rowX.Controls.OfType<NumericUpDown>().Single().Value = 100;
            tool.ApplyButton.PerformClick();
            double[] after = _robot.GetJointValues();
            // The base is turned 90 degrees about Z, so world X is the base's -Y.
            Assert.Equal(before[0], after[0], 6);
            Assert.Equal(before[1] - 0.1, after[1], 6);
            Assert.Equal(before[2], after[2], 6);
        }

        // The reachability window (built on Windows only) takes its layout from the plug-in.
        [Fact]
        public void ReachabilityWindowFindsItsLayoutInThePlugin()
        {
            var resources = new System.Resources.ResourceManager("ValleTia.ElementToolControls.ReachabilityTool", typeof(Setup).Assembly);
            Assert.Equal(DockStyle.Fill, resources.GetObject("elementHost1.Dock"));
        }

        [Fact]
        public void JogCommandRules()
        {
            RsTask task = _robot.Task;
            // A data declaration of the task finds the task's robot.
            Select(task.DataDeclarations[0]);
            Assert.True(Enabled("ToolMechanismJointJog2"));
            Assert.True(Enabled("ToolMechanismLinearJog2"));

            // Linear jog needs the controller in RapidRunning; joint jog does not.
            ((RsIrc5Controller)task.Parent).SystemState = SystemState.Stopped;
            Assert.True(Enabled("ToolMechanismJointJog2"));
            Assert.False(Enabled("ToolMechanismLinearJog2"));

            // An external axis mechanism can be joint jogged, not linear jogged.
            var track = new Mechanism(MechanismType.ExternalAxis, JointType.Linear) { Task = task };
            Select(track);
            Assert.True(Enabled("ToolMechanismJointJog2"));
            Assert.False(Enabled("ToolMechanismLinearJog2"));

            // A multi-selection and a station without project enable neither.
            Selection.SelectedObjects.Add(_robot);
            Assert.False(Enabled("ToolMechanismJointJog2"));
            Select(_robot);
            // With no active project even a single selected robot gives no joint jog.
            Project.ActiveProject = null;
            Assert.False(Enabled("ToolMechanismJointJog2"));
        }
    }
}

// The host's part, and no more: opens the stand-in host window, builds a small station, lets the
// plug-in register its tools and runs the window.
using System;
using System.Windows.Forms;
using ABB.Robotics.Math;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Stations;
using HostStandIn;
using ValleTia.ElementToolControls;

namespace Example
{
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            Application.EnableVisualStyles();
            HostWindow host = Start();
            Application.Run(host);
        }

        /// <summary>Opens the host window on a new station and registers the plug-in's tools.</summary>
        public static HostWindow Start()
        {
            HostWindow host = new HostWindow();
            Project.ActiveProject = BuildStation();
            host.FillObjects();
            try
            {
                Setup.RegisterTools(host);
            }
            catch (Exception ex)
            {
                Logger.AddMessage(new LogMessage("Licensed tools not registered: " + ex.Message, LogMessageSeverity.Error));
            }
            Setup.RegisterToolsFree(host);
            return host;
        }

        /// <summary>A controller in RapidRunning with one task, a six-joint robot, tool0 and wobj0.</summary>
        public static Station BuildStation()
        {
            Station station = new Station { Name = "Station" };
            RsIrc5Controller controller = new RsIrc5Controller { Name = "System1", SystemName = "System1" };
            station.Irc5Controllers.Add(controller);
            Mechanism robot = Mechanism.CreateRobot("IRB_Robot");
            robot.SetJointValues(new[] { 0.5, 0.0, 0.8, 0.0, 0.0, 0.0 }, false);
            controller.MechanicalUnits.Add(new RsMechanicalUnit { Name = "ROB_1", Mechanism = robot, MechanicalUnitType = MechanicalUnitType.Robot });
            RsTask task = new RsTask { Name = "T_ROB1", Mechanism = robot };
            robot.Task = task;
            controller.Tasks.Add(task);
            RsToolData tool0 = new RsToolData { Name = "tool0", ModuleName = "BASE" };
            RsWorkObject wobj0 = new RsWorkObject { Name = "wobj0", ModuleName = "BASE" };
            task.DataDeclarations.Add(tool0);
            task.DataDeclarations.Add(wobj0);
            task.ActiveTool = tool0;
            task.ActiveWorkObject = wobj0;
            return station;
        }
    }
}

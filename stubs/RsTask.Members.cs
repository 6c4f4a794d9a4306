// Stand-in of the host SDK's task: its task frame, its data looked up by name from a module's
// scope, its targets, its active tool and the joint values of its external axes.
using System.Collections.Generic;
using System.Linq;
using System;
using ABB.Robotics.Math;

namespace ABB.Robotics.RobotStudio.Stations
{
    public partial class RsTask
    {
        private Matrix4 _frame = Matrix4.Identity;

        /// <summary>The task frame in the station's world.</summary>
        public Matrix4 Frame
        {
            get { return _frame; }
            set { _frame = value; RaiseChanged(this, ProjectObjectChangeType.Modify); }
        }

        public List<RsInstructionDescription> InstructionDescriptions { get; } = new List<RsInstructionDescription>();

        /// <summary>
        /// The data a name means in the module (RAPID names ignore case): the module's own
        /// declaration first, else a declaration of another module that is not local.
        /// </summary>
        public RsDataDeclaration FindDataDeclarationFromModuleScope(string name, string moduleName)
        {
            Func<string, string, bool> same = (a, b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
            return DataDeclarations.FirstOrDefault(d => same(d.Name, name) && same(d.ModuleName, moduleName))
                ?? DataDeclarations.FirstOrDefault(d => same(d.Name, name) && !d.Local);
        }

        public RsDataDeclaration[] FindDataDeclarationsByType(Type type) => DataDeclarations.Where(type.IsInstanceOfType).ToArray();

        public RsTarget[] FindTargetsByRobTarget(RsRobTarget robTarget) => Targets.Where(t => t.RobTarget == robTarget).ToArray();

        private const double NotUsed = 9E9;
        private RsToolData _activeTool;

        public event ProjectObjectPropertyChangedEventHandler ActiveToolChanged;

        public RsTarget[] FindTargetsByWorkObject(RsWorkObject workObject) => Targets.Where(t => t.WorkObject == workObject).ToArray();

        private IEnumerable<Mechanism> ExternalAxisMechanisms() =>
            ((Parent as RsIrc5Controller)?.MechanicalUnits ?? Enumerable.Empty<RsMechanicalUnit>())
            .Where(u => u.Mechanism != null && u.Mechanism.Task == this
                        && u.MechanicalUnitType != MechanicalUnitType.Robot && u.MechanicalUnitType != MechanicalUnitType.TCPRobot)
            .Select(u => u.Mechanism);

        /// <summary>Six values, eax_a to eax_f; 9E9 where no joint is.</summary>
        public double[] GetExternalAxisJointValues()
        {
            List<double> values = ExternalAxisMechanisms().SelectMany(m => m.GetJointValues()).Take(6).ToList();
            while (values.Count < 6) values.Add(NotUsed);
            return values.ToArray();
        }

        /// <summary>
        /// Sets the joints from eax_a on; a 9E9 value leaves its joint as it is. False, with no joint
        /// changed, when a value is outside its joint's limits.
        /// </summary>
        public bool SetExternalAxisJointValues(double[] values, bool notify)
        {
            var updates = new List<KeyValuePair<Mechanism, double[]>>();
            int next = 0;
            foreach (Mechanism m in ExternalAxisMechanisms())
            {
                double[] jv = m.GetJointValues();
                for (int j = 0; j < jv.Length; j++, next++)
                    if (next < values.Length && values[next] != NotUsed) jv[j] = values[next];
                if (!m.InsideLimits(jv)) return false;
                updates.Add(new KeyValuePair<Mechanism, double[]>(m, jv));
            }
            foreach (var u in updates) u.Key.SetJointValues(u.Value, notify);
            return true;
        }
    }
}

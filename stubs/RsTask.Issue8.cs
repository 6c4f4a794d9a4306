// Stand-in for the host SDK: a task's data looked up by name from a module's scope, by type and by
// the targets that show a robtarget, and the instruction descriptions the task knows.
using System;
using System.Collections.Generic;
using System.Linq;

namespace ABB.Robotics.RobotStudio.Stations
{
    public partial class RsTask
    {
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
    }
}

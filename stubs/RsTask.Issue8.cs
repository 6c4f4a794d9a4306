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

        /// <summary>The declaration of that name in the module, else the task-global (not local) one of another module.</summary>
        public RsDataDeclaration FindDataDeclarationFromModuleScope(string name, string moduleName) =>
            DataDeclarations.FirstOrDefault(d => d.Name == name && d.ModuleName == moduleName)
            ?? DataDeclarations.FirstOrDefault(d => d.Name == name && !d.Local);

        public RsDataDeclaration[] FindDataDeclarationsByType(Type type) => DataDeclarations.Where(type.IsInstanceOfType).ToArray();

        public RsTarget[] FindTargetsByRobTarget(RsRobTarget robTarget) => Targets.Where(t => t.RobTarget == robTarget).ToArray();
    }
}

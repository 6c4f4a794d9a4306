// Stand-in of the host SDK (issue 6): RAPID name lookup from a module's scope.
using System;
using System.Linq;

namespace ABB.Robotics.RobotStudio.Stations
{
    public partial class RsTask
    {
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
    }
}

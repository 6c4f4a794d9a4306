// Stand-in for the host program's own commands: the captions the host gives its command ids.
using System.Collections.Generic;

namespace ABB.Robotics.RobotStudio.Environment
{
    public partial class CommandBarButton
    {
        private static readonly Dictionary<string, string> _hostCaptions = new Dictionary<string, string>
        {
            ["CreateTarget"] = "Create &Target",
            ["CreateMoveInstruction"] = "Insert &Move Instruction",
            ["ToolMechanismJointJog2"] = "Mechanism &Joint Jog",
            ["ToolMechanismLinearJog2"] = "Mechanism &Linear Jog",
        };

        private static string HostCaption(string id) => _hostCaptions.TryGetValue(id, out string caption) ? caption : id;
    }
}

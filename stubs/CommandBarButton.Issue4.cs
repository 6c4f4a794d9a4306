// Stand-in for the host program's own commands: the captions the host gives its command ids.
using System.Collections.Generic;

namespace ABB.Robotics.RobotStudio.Environment
{
    public partial class CommandBarButton
    {
        private static readonly Dictionary<string, string> _hostCaptions = new Dictionary<string, string>
        {
            ["CreateTarget"] = "Create &Target",
            ["CreateTargetCtx"] = "Create &Target",
            ["CreateMoveInstruction"] = "Insert &Move Instruction",
            ["TeachTarget"] = "Teach T&arget",
            ["TeachMoveInstruction"] = "Teach &Instruction",
        };

        private static string HostCaption(string id) => _hostCaptions.TryGetValue(id, out string caption) ? caption : id;
    }
}

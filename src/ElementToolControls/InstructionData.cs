using System.Collections.Generic;
using ABB.Robotics.RobotStudio.Stations;

namespace ValleTia.ElementToolControls
{
    /// <summary>
    /// An instruction being made from a template: the instruction, its description and the
    /// template arguments the user edits before they are written to it.
    /// </summary>
    public class InstructionData
    {
        public InstructionData(RsInstruction instruction, RsInstructionDescription instructionDescription)
        {
            Instruction = instruction;
            InstructionDescription = instructionDescription;
            NewTemplateArguments = new List<TempInstructionArgument>();
        }

        public RsInstruction Instruction { get; }

        public RsInstructionDescription InstructionDescription { get; }

        public List<TempInstructionArgument> NewTemplateArguments { get; }
    }
}

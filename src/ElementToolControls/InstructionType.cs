namespace ValleTia.ElementToolControls
{
    /// <summary>
    /// The kind of instruction a template list entry creates.
    /// </summary>
    public enum InstructionType
    {
        ActionInstruction,
        RobTargetMoveInstruction,
        JointTargetMoveInstruction,
    }
}

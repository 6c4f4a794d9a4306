namespace ValleTia.ElementToolControls
{
    /// <summary>
    /// What an instruction template creates: an action instruction, or a move to a robtarget or
    /// to a joint target.
    /// </summary>
    public enum InstructionType
    {
        ActionInstruction,
        RobTargetMoveInstruction,
        JointTargetMoveInstruction
    }
}

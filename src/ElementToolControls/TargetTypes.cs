namespace ValleTia.ElementToolControls
{
    /// <summary>
    /// The role of a target in a move instruction.
    /// </summary>
    public enum TargetTypes
    {
        ToPoint,
        ViaPoint,
        CirPoint,
        JointTarget
    }
}

namespace ValleTia.ElementToolControls
{
    /// <summary>
    /// The result of a reach check: not (yet) known, reachable, or not reachable.
    /// </summary>
    public enum ReachabilityState
    {
        Unknown,
        Good,
        Bad
    }
}

namespace ValleTia.ElementToolControls
{
    /// <summary>
    /// Texts of the create-target and insert-move-instruction tools.
    /// </summary>
    internal static partial class ElementToolControl
    {
        internal const string DEFAULT_DATA_NOT_RECOMMENDED = "The active {0} is default data. New targets and move instructions normally use data of their own.\n\nDo you intend to use {0}?";
        internal const string DO_NOT_WARN_AGAIN = "Do not warn me again";
        internal const string MOVE_INSTRUCTION_CREATED_MESSAGE = "{0} {1} added to {2}";
        internal const string NEW_POSITION_ITEM = "<New>";
        internal const string NO_ACTIVE_PROCESS_TEMPLATE = "The task {0} has no active process template, so no move instruction was created.";
        internal const string TARGET_CREATED_MESSAGE = "Target {0} created in {1}";
    }
}

namespace ValleTia.ElementToolControls
{
    /// <summary>
    /// Texts of the tool windows: messages, captions and button texts.
    /// </summary>
    internal static partial class ElementToolControl
    {
        internal const string ALL_TASK_FRAMES = "All task frames";
        internal const string DISABLED = "Disabled";
        internal const string ENABLED = "Enabled";
        internal const string MODIFY_MMI_TASK_FRAME = "Modify task frame";
        internal const string MODIFY_TASK_FRAMES_CAPTION = "Modify Task Frames";
        internal const string MODIFY_TASK_FRAMES_RELATIVE_STATION_WORLD = "The task frame is relative to the station world";
        internal const string MORE_LESS_BUTTON_LESS = "Less";
        internal const string MORE_LESS_BUTTON_MORE = "More";
        internal const string NO_MECHANICAL_UNIT = "No mechanical unit";
        internal const string NO_VC_RUNNING = "The virtual controller of task {0} is not running.";
        internal const string TASK_FRAMES = "Task frames";
        internal const string TASK_FRAMES_UPDATED = "Task frames updated";
        internal const string TASK_FRAMES_UPDATE_FAILED = "Failed to update the task frames";
        internal const string TOOLCONTROL_BUTTON_MODIFY = "Modify";
        internal const string TOOLDATA_CREATED_MESSAGE = "Tool data {0} created";
        internal const string UNDOSTEP_JOGEAX = "Jog external axis";
        internal const string WORKOBJECT_CREATED_MESSAGE = "Work object {0} created";
    }

    /// <summary>
    /// Texts of the path and task-frame tools.
    /// </summary>
    internal static partial class ElementToolControlResource
    {
        internal const string AutoPathEnsureCorrectMotionType = "Set the active motion type to linear or circular to create a path from a curve.";
        internal const string ConstanDistance = "Constant distance";
        internal const string Edge = "Edge";
        internal const string FromCurve = "From curve";
        internal const string MinimumDistance = "Minimum distance";
        internal const string NonCoord_DisableModifyTaskFrame = "The task frame cannot be modified for a task whose mechanism moves the task frame.";
        internal const string Rotation = "Rotation";
    }
}

/*
 * Keeps the English texts of the element tool windows as compile-time constants in two static
 * classes: one for messages, captions and button texts, and one for the path and task-frame tools
 * and the property grids' display names. Because each value is const, it is copied into the code
 * that uses it when that code is compiled, so an edit here reaches another assembly only after
 * that assembly is rebuilt. Texts with {0} or {1} are composite format strings. Their numbered
 * slots must keep their numbers, and a stray brace would make String.Format throw a
 * FormatException.
 */
namespace ValleTia.ElementToolControls
{
    /// <summary>
    /// Texts of the tool windows: messages, captions and button texts.
    /// </summary>
    internal static partial class ElementToolControl
    {
        internal const string ALL_TASK_FRAMES = "All task frames";
        /// <summary>
        /// Both {0} slots take the same single argument, the name of the active data. The \n\n puts
        /// a blank line between the statement and the question.
        /// </summary>
        internal const string DEFAULT_DATA_NOT_RECOMMENDED = "The active {0} is default data. New targets and move instructions normally use data of their own.\n\nDo you intend to use {0}?";
        internal const string DISABLED = "Disabled";
        internal const string DO_NOT_WARN_AGAIN = "Do not warn me again";
        internal const string ENABLED = "Enabled";
        internal const string MODIFY_MMI_TASK_FRAME = "Modify task frame";
        internal const string MODIFY_TASK_FRAMES_CAPTION = "Modify Task Frames";
        internal const string MODIFY_TASK_FRAMES_RELATIVE_STATION_WORLD = "The task frame is relative to the station world";
        internal const string MORE_LESS_BUTTON_LESS = "Less";
        internal const string MORE_LESS_BUTTON_MORE = "More";
        internal const string NAME_EMPTY_MESSAGE = "Enter a name.";
        /// <summary>
        /// Two arguments in this order: {0} is the name and {1} is the task it clashes in.
        /// </summary>
        internal const string NAME_EXISTS_MESSAGE = "The name {0} is already used in task {1}.";
        /// <summary>
        /// The naming rule is only worded here, and nothing in this file checks it. Wherever names
        /// are checked, that check and this sentence have to describe the same rule.
        /// </summary>
        internal const string NAME_INVALID_MESSAGE = "{0} is not a valid name: begin with a letter and use only letters, digits and underscores (at most 32 characters).";
        /// <summary>
        /// A valid name must begin with a letter, so this bracketed entry can never be the same as
        /// a real position's name.
        /// </summary>
        internal const string NEW_POSITION_ITEM = "<New>";
        internal const string NO_MECHANICAL_UNIT = "No mechanical unit";
        /// <summary>
        /// {0} is filled with the task's name.
        /// </summary>
        internal const string NO_VC_RUNNING = "The virtual controller of task {0} is not running.";
        internal const string TASK_FRAMES = "Task frames";
        internal const string TASK_FRAMES_UPDATED = "Task frames updated";
        internal const string TASK_FRAMES_UPDATE_FAILED = "Failed to update the task frames";
        internal const string TOOLCONTROL_BUTTON_MODIFY = "Modify";
        /// <summary>
        /// {0} is filled with the name of the new tool data.
        /// </summary>
        internal const string TOOLDATA_CREATED_MESSAGE = "Tool data {0} created";
        internal const string UNDOSTEP_JOGEAX = "Jog external axis";
        /// <summary>
        /// {0} is filled with the name of the new work object.
        /// </summary>
        internal const string WORKOBJECT_CREATED_MESSAGE = "Work object {0} created";
    }

    /// <summary>
    /// Texts of the path and task-frame tools, and the display names of the grid models'
    /// properties and categories (the keys of their GlobalizedProperty and GlobalizedCategory
    /// attributes).
    /// </summary>
    internal static partial class ElementToolControlResource
    {
        /// <summary>
        /// JointMotionTemplateGivesTheMotionTypeWarning looks for the words "linear or circular" in
        /// the logged warning, so rewording this sentence can break that test.
        /// </summary>
        internal const string AutoPathEnsureCorrectMotionType = "Set the active motion type to linear or circular to create a path from a curve.";
        internal const string ConstantDistance = "Constant distance";
        /// <summary>
        /// The AutoPath tests expect edge list entries of the form "Edge_1 (From curve)", which
        /// contain both Edge and FromCurve.
        /// </summary>
        internal const string Edge = "Edge";
        internal const string FromCurve = "From curve";
        internal const string MinimumDistance = "Minimum distance";
        internal const string NonCoord_DisableModifyTaskFrame = "The task frame cannot be modified for a task whose mechanism moves the task frame.";
        internal const string Rotation = "Rotation";

        /// <summary>
        /// Several texts repeat under different constants, such as Misc data, Name and Position x,
        /// y, z (mm). Keeping them separate lets one grid's label change without touching the
        /// others.
        /// </summary>
        internal const string WorkObjectCategoryMiscData = "Misc data";
        internal const string WorkObjectCategoryUserFrame = "User Frame";
        internal const string WorkObjectCategoryObjectFrame = "Object Frame";
        internal const string WorkObjectCategorySyncProperties = "Sync properties";
        internal const string WorkObjectName = "Name";
        internal const string WorkObjectRobotHold = "Robot holds workobject";
        internal const string WorkObjectUserFrameMechanicalUnit = "Moved by mechanical unit";
        internal const string WorkObjectUserFrameProgrammed = "Programmed";
        /// <summary>
        /// Position and rotation labels name millimetres and degrees. These texts must stay in step
        /// with the units the grid shows for these values.
        /// </summary>
        internal const string WorkObjectUserFramePosition = "Position x, y, z (mm)";
        internal const string WorkObjectUserFrameRotation = "Rotation rx, ry, rz (deg)";
        internal const string WorkObjectUserFrameMatrix = "Frame";
        internal const string WorkObjectObjectFramePosition = "Position x, y, z (mm)";
        internal const string WorkObjectObjectFrameRotation = "Rotation rx, ry, rz (deg)";
        internal const string WorkObjectObjectFrameMatrix = "Frame";
        internal const string WorkObjectStorageType = "Storage type";
        internal const string WorkObjectTask = "Task";
        internal const string WorkObjectModuleName = "Module";

        internal const string ToolDataCategoryMiscData = "Misc data";
        internal const string ToolDataCategoryToolFrame = "Tool Frame";
        internal const string ToolDataCategoryLoadData = "Load Data";
        internal const string ToolDataCategorySyncProperties = "Sync properties";
        internal const string ToolDataName = "Name";
        internal const string ToolDataRobotHold = "Robot holds tool";
        internal const string ToolDataToolFramePosition = "Position x, y, z (mm)";
        internal const string ToolDataToolFrameRotation = "Rotation rx, ry, rz (deg)";
        internal const string ToolDataToolMass = "Weight (kg)";
        internal const string ToolDataLoadDataPosition = "Center of gravity x, y, z (mm)";
        /// <summary>
        /// The superscript two is not ASCII, so the file must be saved in an encoding that keeps
        /// it.
        /// </summary>
        internal const string ToolDataLoadDataMomentsOfInertia = "Moments of inertia Ix, Iy, Iz (kgm²)";
        internal const string ToolDataStorageType = "Storage type";
        internal const string ToolDataTask = "Task";
        internal const string ToolDataModuleName = "Module";

        internal const string JointTargetCategoryMiscData = "Misc data";
        internal const string JointTargetCategoryAxes = "Axes";
        internal const string JointTargetCategorySyncProperties = "Sync properties";
        internal const string JointTargetName = "Name";
        internal const string JointTargetRobotAxes = "Robot axes (deg)";
        internal const string JointTargetExternalAxes = "External axes";
        internal const string JointTargetStorageType = "Storage type";
        internal const string JointTargetTask = "Task";
        internal const string JointTargetModuleName = "Module";
    }
}

namespace ValleTia.ElementToolControls
{
    /// <summary>
    /// Messages of the create work object and create tool data tools.
    /// </summary>
    internal static partial class ElementToolControl
    {
        internal const string NAME_EMPTY_MESSAGE = "Enter a name.";
        internal const string NAME_EXISTS_MESSAGE = "The name {0} is already used in task {1}.";
        internal const string NAME_INVALID_MESSAGE = "{0} is not a valid name: begin with a letter and use only letters, digits and underscores (at most 32 characters).";
    }

    /// <summary>
    /// Display names of the grid models' properties and categories (the keys of their
    /// GlobalizedProperty and GlobalizedCategory attributes).
    /// </summary>
    internal static partial class ElementToolControlResource
    {
        internal const string WorkObjectCategoryMiscData = "Misc data";
        internal const string WorkObjectCategoryUserFrame = "User Frame";
        internal const string WorkObjectCategoryObjectFrame = "Object Frame";
        internal const string WorkObjectCategorySyncProperties = "Sync properties";
        internal const string WorkObjectName = "Name";
        internal const string WorkObjectRobotHold = "Robot holds workobject";
        internal const string WorkObjectUserFrameMechanicalUnit = "Moved by mechanical unit";
        internal const string WorkObjectUserFrameProgrammed = "Programmed";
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

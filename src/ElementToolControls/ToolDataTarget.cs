/*
 * Holds the editable fields of a tool data for a property grid and remembers a default for each,
 * so the grid can tell edited values from initial ones. A caller calls
 * BeginDefaultValuesSetupMode, sets the properties, then EndDefaultValuesSetupMode; while the mode
 * is on, each setter also copies its value into the matching _Default field. The private
 * ShouldSerialize methods, which the property grid finds by name, compare current against default,
 * and the grid shows a value in bold when they differ. Wrapper defaults are kept as text snapshots
 * because the wrappers are edited in place.
 */
using ABB.Robotics.RobotStudio.Stations;
using System.ComponentModel;

namespace ValleTia.ElementToolControls
{
  /// <summary>
  /// Property-grid model for a tool data, in WorkObjectTarget's style: values set between
  /// BeginDefaultValuesSetupMode and EndDefaultValuesSetupMode become the defaults, and only
  /// values that differ from their default count as modified.
  /// </summary>
  [DefaultProperty("Name")]
  internal class ToolDataTarget : GlobalizedObject, IUserInputValidate
  {
    private string m_Name;
    private bool m_RobotHold;
    private PositionWrapper m_ToolFramePos;
    private OrientationWrapper m_ToolFrameRot;
    private double m_ToolMass;
    private PositionWrapper m_LoadDataPos;
    private InertiaWrapper m_LoadDataInertia;
    private RapidStorageType m_StorageType;
    private TaskContainer m_Task;
    private string m_ModuleName;

    private string m_Name_Default;
    private bool m_RobotHold_Default;
    /// <summary>
    /// Defaults for the three vector wrappers are strings from their vectors' ToString, taken at
    /// set time: DisplayValuesConverter writes typed numbers into the same wrapper object, so a
    /// kept reference would always equal the current value.
    /// </summary>
    private string m_ToolFramePos_Default;
    private string m_ToolFrameRot_Default;
    private double m_ToolMass_Default;
    private string m_LoadDataPos_Default;
    private string m_LoadDataInertia_Default;
    private RapidStorageType m_StorageType_Default;
    private TaskContainer m_Task_Default;
    private string m_ModuleName_Default;
    /// <summary>
    /// Off by default, so setters only record a default between the Begin and End calls; a property
    /// never set in that window keeps its field's initial value (null, false, zero, or the enum's
    /// zero value) as its default.
    /// </summary>
    private bool m_DefaultValuesSetupModeActive;

    public void BeginDefaultValuesSetupMode()
    {
      m_DefaultValuesSetupModeActive = true;
    }

    public void EndDefaultValuesSetupMode()
    {
      m_DefaultValuesSetupModeActive = false;
    }

    private bool ShouldSerializeName()
    { return m_Name_Default != m_Name; }
    private bool ShouldSerializeRobotHold()
    { return m_RobotHold_Default != m_RobotHold; }
    /// <summary>
    /// A null wrapper counts as unmodified; otherwise only a change that alters the vector's
    /// ToString text counts as modified.
    /// </summary>
    private bool ShouldSerializeToolFramePosition()
    { return m_ToolFramePos != null && m_ToolFramePos_Default != m_ToolFramePos.Position.ToString(); }
    private bool ShouldSerializeToolFrameRotation()
    { return m_ToolFrameRot != null && m_ToolFrameRot_Default != m_ToolFrameRot.Orientation.ToString(); }
    private bool ShouldSerializeToolMass()
    { return m_ToolMass_Default != m_ToolMass; }
    private bool ShouldSerializeLoadDataPosition()
    { return m_LoadDataPos != null && m_LoadDataPos_Default != m_LoadDataPos.Position.ToString(); }
    private bool ShouldSerializeLoadDataMomentsOfInertia()
    { return m_LoadDataInertia != null && m_LoadDataInertia_Default != m_LoadDataInertia.Inertia.ToString(); }
    private bool ShouldSerializeStorageType()
    { return m_StorageType_Default != m_StorageType; }
    /// <summary>
    /// TaskContainer has no Equals override, so this compares instances, and the converter builds
    /// new instances on each listing.
    /// </summary>
    private bool ShouldSerializeTaskContainer()
    { return m_Task_Default != m_Task; }
    private bool ShouldSerializeModuleName()
    { return m_ModuleName_Default != m_ModuleName; }

    /// <summary>
    /// DisplayOrder places the four categories and the ten properties in the order of their
    /// numbers.
    /// </summary>
    [GlobalizedProperty("ToolDataName", DisplayOrder = 1)]
    [GlobalizedCategory("ToolDataCategoryMiscData", DisplayOrder = 1)]
    public override string Name
    {
      get { return m_Name; }
      // The same pattern repeats in every setter: store the value, and in setup mode also make it
      // the default.
      set { m_Name = value; if (m_DefaultValuesSetupModeActive) m_Name_Default = value; }
    }

    [GlobalizedProperty("ToolDataRobotHold", DisplayOrder = 2)]
    [GlobalizedCategory("ToolDataCategoryMiscData", DisplayOrder = 1)]
    public bool RobotHold
    {
      get { return m_RobotHold; }
      set { m_RobotHold = value; if (m_DefaultValuesSetupModeActive) m_RobotHold_Default = value; }
    }

    [GlobalizedProperty("ToolDataToolFramePosition", DisplayOrder = 3)]
    [GlobalizedCategory("ToolDataCategoryToolFrame", DisplayOrder = 2)]
    public PositionWrapper ToolFramePosition
    {
      get { return m_ToolFramePos; }
      // In setup mode the value must not be null, because its Position is read right away to take
      // the default.
      set { m_ToolFramePos = value; if (m_DefaultValuesSetupModeActive) m_ToolFramePos_Default = m_ToolFramePos.Position.ToString(); }
    }

    [GlobalizedProperty("ToolDataToolFrameRotation", DisplayOrder = 4)]
    [GlobalizedCategory("ToolDataCategoryToolFrame", DisplayOrder = 2)]
    public OrientationWrapper ToolFrameRotation
    {
      get { return m_ToolFrameRot; }
      set { m_ToolFrameRot = value; if (m_DefaultValuesSetupModeActive) m_ToolFrameRot_Default = m_ToolFrameRot.Orientation.ToString(); }
    }

    [GlobalizedProperty("ToolDataToolMass", DisplayOrder = 5)]
    [GlobalizedCategory("ToolDataCategoryLoadData", DisplayOrder = 3)]
    public double ToolMass
    {
      get { return m_ToolMass; }
      set { m_ToolMass = value; if (m_DefaultValuesSetupModeActive) m_ToolMass_Default = value; }
    }

    [GlobalizedProperty("ToolDataLoadDataPosition", DisplayOrder = 6)]
    [GlobalizedCategory("ToolDataCategoryLoadData", DisplayOrder = 3)]
    public PositionWrapper LoadDataPosition
    {
      get { return m_LoadDataPos; }
      set { m_LoadDataPos = value; if (m_DefaultValuesSetupModeActive) m_LoadDataPos_Default = m_LoadDataPos.Position.ToString(); }
    }

    [GlobalizedProperty("ToolDataLoadDataMomentsOfInertia", DisplayOrder = 7)]
    [GlobalizedCategory("ToolDataCategoryLoadData", DisplayOrder = 3)]
    public InertiaWrapper LoadDataMomentsOfInertia
    {
      get { return m_LoadDataInertia; }
      set { m_LoadDataInertia = value; if (m_DefaultValuesSetupModeActive) m_LoadDataInertia_Default = m_LoadDataInertia.Inertia.ToString(); }
    }

    [GlobalizedProperty("ToolDataStorageType", DisplayOrder = 8)]
    [GlobalizedCategory("ToolDataCategorySyncProperties", DisplayOrder = 4)]
    [TypeConverter(typeof(StorageTypeConverter))]
    public RapidStorageType StorageType
    {
      get { return m_StorageType; }
      set { m_StorageType = value; if (m_DefaultValuesSetupModeActive) m_StorageType_Default = value; }
    }

    [GlobalizedProperty("ToolDataTask", DisplayOrder = 9)]
    [GlobalizedCategory("ToolDataCategorySyncProperties", DisplayOrder = 4)]
    [TypeConverter(typeof(TaskContainerConverter))]
    public TaskContainer TaskContainer
    {
      get { return m_Task; }
      // The default keeps the same wrapper instance, not the task's name.
      set { m_Task = value; if (m_DefaultValuesSetupModeActive) m_Task_Default = value; }
    }

    [GlobalizedProperty("ToolDataModuleName", DisplayOrder = 10)]
    [GlobalizedCategory("ToolDataCategorySyncProperties", DisplayOrder = 4)]
    [TypeConverter(typeof(RapidModuleConverter))]
    public string ModuleName
    {
      get { return m_ModuleName; }
      set { m_ModuleName = value; if (m_DefaultValuesSetupModeActive) m_ModuleName_Default = value; }
    }

    #region IUserInputValidate Members

    public event UserInputEventHandler UserInputEvent;

    /// <summary>
    /// Raises UserInputEvent with no arguments when there are subscribers; with none it does
    /// nothing.
    /// </summary>
    public void ValidateUserInput()
    {
      if (UserInputEvent != null)
      {
        UserInputEvent();
      }
    }

    #endregion
  }
}

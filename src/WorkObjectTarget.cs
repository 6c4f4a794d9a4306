/*
 * Holds the editable fields of a work object for a property grid: name, robot hold, user-frame
 * flags and mechanical unit, user and object frame position, rotation and matrix, and storage
 * type, task and module. It also keeps the RsWorkObject those values belong to. Between
 * BeginDefaultValuesSetupMode and EndDefaultValuesSetupMode, each setter that has a default field
 * also stores its value as the default. Frame position and rotation defaults are stored as text.
 * The ShouldSerialize methods then compare current values with those defaults, so only edited
 * entries count as changed. The two matrix properties and CurrentWobj have no default handling.
 * ValidateUserInput raises UserInputEvent for subscribers.
 */
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Stations;
using ABB.Robotics.Math;
using System.ComponentModel;


namespace ValleTia.ElementToolControls
{
  [DefaultProperty("Name")]
  internal class WorkObjectTarget : GlobalizedObject, IUserInputValidate
  {
    /// <summary>
    /// The work object these values describe. It is reached only through CurrentWobj, which is
    /// hidden from the grid.
    /// </summary>
    private RsWorkObject m_Wobj;

    private string m_Name;
    private PositionWrapper m_UserFramePos;
    private OrientationWrapper m_UserFrameRot;
    private MatrixWrapper m_UserFrameMatrix;
    private PositionWrapper m_ObjectFramePos;
    private OrientationWrapper m_ObjectFrameRot;
    private MatrixWrapper m_ObjectFrameMatrix;
    private RapidStorageType m_StorageType;
    private TaskContainer m_Task;
    private string m_ModuleName;
    private string m_UserFrameMechanicalUnit;
    private bool m_UserFrameProgrammed;
    private bool m_RobotHold;

    private string m_Name_Default;
    private string m_UserFrameMechanicalUnit_Default;
    private bool m_UserFrameProgrammed_Default;
    private bool m_RobotHold_Default;
    private string m_ModuleName_Default;
    private RapidStorageType m_StorageType_Default;
    private TaskContainer m_Task_Default;
    /// <summary>
    /// Frame defaults hold the ToString text of the position or orientation at setup time, not the
    /// wrapper. A change is therefore detected by comparing text: a value edited and then set back
    /// to the same text counts as unchanged.
    /// </summary>
    private string m_UserFramePos_Default;
    private string m_UserFrameRot_Default;
    private string m_ObjectFramePos_Default;
    private string m_ObjectFrameRot_Default;
    /// <summary>
    /// While true, setters also write their _Default fields. The two matrix setters ignore this
    /// flag.
    /// </summary>
    private bool m_DefaultValuesSetupModeActive;

    /// <summary>
    /// Empty body; the object releases nothing here.
    /// </summary>
    public void Dispose()
    {
    }

    public void BeginDefaultValuesSetupMode()
    {
      m_DefaultValuesSetupModeActive = true;
    }

    public void EndDefaultValuesSetupMode()
    {
      m_DefaultValuesSetupModeActive = false;
    }

    /// <summary>
    /// The property grid finds these ShouldSerialize methods by name through reflection, so each
    /// one must match its property name exactly.
    /// </summary>
    private bool ShouldSerializeName()
    { return m_Name_Default != m_Name; }
    /// <summary>
    /// The simple ShouldSerialize methods compare with !=. For the string fields this compares
    /// contents, so retyping the same name or module counts as unchanged.
    /// </summary>
    private bool ShouldSerializeRobotHold()
    { return m_RobotHold_Default != m_RobotHold; }
    private bool ShouldSerializeUserFrameProgrammed()
    { return m_UserFrameProgrammed_Default != m_UserFrameProgrammed; }
    private bool ShouldSerializeUserFrameMechanicalUnit()
    { return m_UserFrameMechanicalUnit_Default != m_UserFrameMechanicalUnit; }
    /// <summary>
    /// A null position wrapper counts as unchanged. Otherwise the current Position text is compared
    /// with the text saved during setup mode.
    /// </summary>
    private bool ShouldSerializeUserFramePosition()
    {
      return m_UserFramePos != null
          ? m_UserFramePos_Default != m_UserFramePos.Position.ToString()
          : false;
    }
    /// <summary>
    /// Same rule as the position check, using the Orientation text of the user-frame rotation.
    /// </summary>
    private bool ShouldSerializeUserFrameRotation()
    {
      return m_UserFrameRot != null
          ? m_UserFrameRot_Default != m_UserFrameRot.Orientation.ToString()
          : false;
    }
    /// <summary>
    /// The object-frame position and rotation checks follow the same null-then-text comparison as
    /// the user-frame ones.
    /// </summary>
    private bool ShouldSerializeObjectFramePosition()
    {
      return m_ObjectFramePos != null
          ? m_ObjectFramePos_Default != m_ObjectFramePos.Position.ToString()
          : false;
    }
    private bool ShouldSerializeObjectFrameRotation()
    {
      return m_ObjectFrameRot != null
          ? m_ObjectFrameRot_Default != m_ObjectFrameRot.Orientation.ToString()
          : false;
    }
    private bool ShouldSerializeStorageType()
    { return m_StorageType_Default != m_StorageType; }
    private bool ShouldSerializeModuleName()
    { return m_ModuleName_Default != m_ModuleName; }
    private bool ShouldSerializeTaskContainer()
    { return m_Task_Default != m_Task; }

    /// <summary>
    /// Browsable(false) keeps this out of the property grid. It has no default and no setup-mode
    /// handling.
    /// </summary>
    [Browsable(false)]
    public RsWorkObject CurrentWobj
    {
      get { return m_Wobj; }
      set { m_Wobj = value; }
    }

    [GlobalizedProperty("WorkObjectName", DisplayOrder = 1)]
    [GlobalizedCategory("WorkObjectCategoryMiscData", DisplayOrder = 1)]
    public override string Name
    {
        get { return m_Name; }
        set
        {
            m_Name = value;
            if (m_DefaultValuesSetupModeActive)
            {
                m_Name_Default = value;
            }
        }
    }

    [GlobalizedProperty("WorkObjectRobotHold", DisplayOrder = 2)]
    [GlobalizedCategory("WorkObjectCategoryMiscData", DisplayOrder = 1)]
    public bool RobotHold
    {
        get { return m_RobotHold; }
        set
        {
            m_RobotHold = value;
            if (m_DefaultValuesSetupModeActive)
            {
                m_RobotHold_Default = value;
            }
        }
    }

    [GlobalizedProperty("WorkObjectUserFrameProgrammed", DisplayOrder = 4)]
    [GlobalizedCategory("WorkObjectCategoryMiscData", DisplayOrder = 1)]
    public bool UserFrameProgrammed
    {
        get { return m_UserFrameProgrammed; }
        set
        {
            m_UserFrameProgrammed = value;
            if (m_DefaultValuesSetupModeActive)
            {
                m_UserFrameProgrammed_Default = value;
            }
        }
    }

    [GlobalizedProperty("WorkObjectUserFrameMechanicalUnit", DisplayOrder = 3)]
    [GlobalizedCategory("WorkObjectCategoryMiscData", DisplayOrder = 1)]
    [TypeConverter(typeof(RapidMechUnitConverter))]
    public string UserFrameMechanicalUnit
    {
        get { return m_UserFrameMechanicalUnit; }
        set
        {
            m_UserFrameMechanicalUnit = value;
            if (m_DefaultValuesSetupModeActive)
            {
                m_UserFrameMechanicalUnit_Default = value;
            }
        }
    }

    [GlobalizedProperty("WorkObjectUserFramePosition", DisplayOrder = 5)]
    [GlobalizedCategory("WorkObjectCategoryUserFrame", DisplayOrder = 2)]
    public PositionWrapper UserFramePosition
    {
      get { return m_UserFramePos; }
      set
      {
        m_UserFramePos = value;
        if (m_DefaultValuesSetupModeActive)
        {
          // The position is read from the new wrapper, so the assigned value must be non-null
          // while setup mode is active.
          m_UserFramePos_Default = m_UserFramePos.Position.ToString();
        }
      }
    }

    [GlobalizedProperty("WorkObjectUserFrameRotation", DisplayOrder = 6)]
    [GlobalizedCategory("WorkObjectCategoryUserFrame", DisplayOrder = 2)]
    public OrientationWrapper UserFrameRotation
    {
      get { return m_UserFrameRot; }
      set
      {
        m_UserFrameRot = value;
        if (m_DefaultValuesSetupModeActive)
        {
          // Stores the orientation's text; as with positions, the wrapper must be non-null during
          // setup mode.
          m_UserFrameRot_Default = m_UserFrameRot.Orientation.ToString();
        }
      }
    }

    /// <summary>
    /// The matrix has no default field and no ShouldSerialize method, and its setter ignores setup
    /// mode.
    /// </summary>
    [GlobalizedProperty("WorkObjectUserFrameMatrix", DisplayOrder = 7)]
    [GlobalizedCategory("WorkObjectCategoryUserFrame", DisplayOrder = 2)]
    public MatrixWrapper UserFrameMatrix
    {
      get { return m_UserFrameMatrix; }
      set { m_UserFrameMatrix = value; }
    }

    [GlobalizedProperty("WorkObjectObjectFramePosition", DisplayOrder = 8)]
    [GlobalizedCategory("WorkObjectCategoryObjectFrame", DisplayOrder = 3)]
    public PositionWrapper ObjectFramePosition
    {
      get { return m_ObjectFramePos; }
      set
      {
        m_ObjectFramePos = value;
        if (m_DefaultValuesSetupModeActive)
        {
          // The object-frame defaults are captured as text, the same way as the user-frame ones.
          m_ObjectFramePos_Default = m_ObjectFramePos.Position.ToString();
        }
      }
    }

    [GlobalizedProperty("WorkObjectObjectFrameRotation", DisplayOrder = 9)]
    [GlobalizedCategory("WorkObjectCategoryObjectFrame", DisplayOrder = 3)]
    public OrientationWrapper ObjectFrameRotation
    {
      get { return m_ObjectFrameRot; }
      set
      {
        m_ObjectFrameRot = value;
        if (m_DefaultValuesSetupModeActive)
        {
          m_ObjectFrameRot_Default = m_ObjectFrameRot.Orientation.ToString();
        }
      }
    }

    /// <summary>
    /// Like UserFrameMatrix, this has no default tracking.
    /// </summary>
    [GlobalizedProperty("WorkObjectObjectFrameMatrix", DisplayOrder = 10)]
    [GlobalizedCategory("WorkObjectCategoryObjectFrame", DisplayOrder = 3)]
    public MatrixWrapper ObjectFrameMatrix
    {
      get { return m_ObjectFrameMatrix; }
      set { m_ObjectFrameMatrix = value; }
    }

    [GlobalizedProperty("WorkObjectStorageType", DisplayOrder = 11)]
    [GlobalizedCategory("WorkObjectCategorySyncProperties", DisplayOrder = 4)]
    [TypeConverter(typeof(StorageTypeConverter))]
    public RapidStorageType StorageType
    {
        get { return m_StorageType; }
        set
        {
            m_StorageType = value;
            if (m_DefaultValuesSetupModeActive)
            {
                m_StorageType_Default = value;
            }
        }
    }

    [GlobalizedProperty("WorkObjectTask", DisplayOrder = 12)]
    [GlobalizedCategory("WorkObjectCategorySyncProperties", DisplayOrder = 4)]
    [TypeConverter(typeof(TaskContainerConverter))]
    public TaskContainer TaskContainer
    {
        get { return m_Task; }
        set
        {
            m_Task = value;
            // The task default is compared by reference in ShouldSerializeTaskContainer, so
            // assigning a different instance later counts as a change.
            if (m_DefaultValuesSetupModeActive)
            {
                m_Task_Default = value;
            }
        }
    }

    [GlobalizedProperty("WorkObjectModuleName", DisplayOrder = 13)]
    [GlobalizedCategory("WorkObjectCategorySyncProperties", DisplayOrder = 4)]
    [TypeConverter(typeof(RapidModuleConverter))]
    public string ModuleName
    {
        get { return m_ModuleName; }
        set
        {
            m_ModuleName = value;
            if (m_DefaultValuesSetupModeActive)
            {
                m_ModuleName_Default = value;
            }
        }
    }


    #region IUserInputValidate Members

    public event UserInputEventHandler UserInputEvent;

    /// <summary>
    /// Raises UserInputEvent only when a handler is subscribed; otherwise the call does nothing.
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

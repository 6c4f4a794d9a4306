/*
 * Holds the editable fields of a joint target (name, robot and external axis wrappers, storage
 * type, task and module) for a property grid, along with a second set of default values. Callers
 * call BeginDefaultValuesSetupMode, assign the properties, then call EndDefaultValuesSetupMode.
 * While that mode is active, every setter also records its new value as the default. Afterwards
 * each ShouldSerialize method compares the current value with its recorded default, so only
 * properties edited since setup count as changed. ValidateUserInput raises UserInputEvent for any
 * subscribers.
 */
using System;
using ABB.Robotics.RobotStudio.Stations;
using System.ComponentModel;
using ABB.Robotics.Math;
using ABB.Robotics.RobotStudio;

namespace ValleTia.ElementToolControls
{
  [DefaultProperty("Name")]
  internal class JointTargetTarget : GlobalizedObject, IUserInputValidate
  {
    private string m_Name;
    private RobotAxesWrapper m_RobotAxes;
    private ExternalAxesWrapper m_ExternalAxes;
    private RapidStorageType m_StorageType;
    private TaskContainer m_Task;
    private string m_ModuleName;

    /// <summary>
    /// These defaults are written only by the property setters while setup mode is active, so a
    /// property never assigned in that window keeps the field's initial value as its default.
    /// </summary>
    private string m_Name_Default;
    private RobotAxisValues m_RobotAxes_Default;
    private ExternalAxisValues m_ExternalAxes_Default;
    private string m_ModuleName_Default;
    private TaskContainer m_Task_Default;
    private RapidStorageType m_StorageType_Default;
    /// <summary>
    /// While true, each setter copies its new value into the matching _Default field; Begin and End
    /// only flip this flag.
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

    /// <summary>
    /// The grid finds this by name for the Name property; it returns true once Name differs from
    /// the value recorded in setup mode.
    /// </summary>
    private bool ShouldSerializeName()
    { return m_Name_Default != m_Name; }
    /// <summary>
    /// A missing wrapper counts as unchanged; otherwise the Values recorded in setup mode are
    /// compared with the wrapper's current Values through Equals.
    /// </summary>
    private bool ShouldSerializeRobotAxes()
    { if (m_RobotAxes == null) return false;
      return !m_RobotAxes_Default.Equals(m_RobotAxes.Values); }
    private bool ShouldSerializeExternalAxes()
    { if (m_ExternalAxes == null)return false;
      return !m_ExternalAxes_Default.Equals(m_ExternalAxes.Values); }
    private bool ShouldSerializeStorageType()
    { return m_StorageType_Default != m_StorageType; }
    /// <summary>
    /// Compares task references with !=, so a different TaskContainer instance counts as changed.
    /// </summary>
    private bool ShouldSerializeTaskContainer()
    { return m_Task_Default != m_Task; }
    private bool ShouldSerializeModuleName()
    { return m_ModuleName_Default != m_ModuleName; }


    [GlobalizedProperty("JointTargetName", DisplayOrder = 1)]
    [GlobalizedCategory("JointTargetCategoryMiscData", DisplayOrder = 1)]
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

    [GlobalizedProperty("JointTargetRobotAxes", DisplayOrder = 1)]
    [GlobalizedCategory("JointTargetCategoryAxes", DisplayOrder = 2)]
    public RobotAxesWrapper RobotAxes
    {
      get
      {
        return m_RobotAxes;
      }
      set
      {
          m_RobotAxes = value;
          // The default keeps the wrapper's Values rather than the wrapper itself, so
          // ShouldSerializeRobotAxes compares axis values. The assigned wrapper must be non-null
          // while setup mode is active, because its Values is read here.
          if (m_DefaultValuesSetupModeActive)
          {
              m_RobotAxes_Default = m_RobotAxes.Values;
          }
    }
    }

    [GlobalizedProperty("JointTargetExternalAxes", DisplayOrder = 2)]
    [GlobalizedCategory("JointTargetCategoryAxes", DisplayOrder = 2)]
    public ExternalAxesWrapper ExternalAxes
    {
        get
      {
        return m_ExternalAxes;
      }
      set
      {
          m_ExternalAxes = value;
          if (m_DefaultValuesSetupModeActive)
          {
              // Same handling as for robot axes, applied to the external axis values.
              m_ExternalAxes_Default = m_ExternalAxes.Values;
          }
    }
    }
    
    [GlobalizedProperty("JointTargetStorageType", DisplayOrder = 3)]
    [GlobalizedCategory("JointTargetCategorySyncProperties", DisplayOrder = 3)]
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

    [GlobalizedProperty("JointTargetTask", DisplayOrder = 4)]
    [GlobalizedCategory("JointTargetCategorySyncProperties", DisplayOrder = 3)]
    [TypeConverter(typeof(TaskContainerConverter))]
    public TaskContainer TaskContainer
    {
        get { return m_Task; }
        set
        {
            m_Task = value;
            if (m_DefaultValuesSetupModeActive)
            {
                m_Task_Default = value;
            }
        }
    }


    [GlobalizedProperty("JointTargetModuleName", DisplayOrder = 5)]
    [GlobalizedCategory("JointTargetCategorySyncProperties", DisplayOrder = 3)]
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
    /// Raises UserInputEvent only when at least one handler is subscribed; with none, the call does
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

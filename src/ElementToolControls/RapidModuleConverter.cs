using System.ComponentModel;
using System.Linq;
using ABB.Robotics.RobotStudio.Stations;

namespace ValleTia.ElementToolControls
{
    /// <summary>
    /// A string property whose choices come from the task the grid model's TaskContainer holds;
    /// other text may be entered too.
    /// </summary>
    public abstract class TaskStringConverter : StringConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context) => true;
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context) => false;

        protected abstract string[] GetChoices(RsTask task);

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            object instance = context?.Instance;
            TaskContainer container = instance == null ? null : TypeDescriptor.GetProperties(instance)["TaskContainer"]?.GetValue(instance) as TaskContainer;
            RsTask task = container?.Task ?? Station.ActiveStation?.ActiveTask;
            return new StandardValuesCollection(task == null ? new string[0] : GetChoices(task));
        }
    }

    /// <summary>Offers the modules of the task, those its data are declared in.</summary>
    public class RapidModuleConverter : TaskStringConverter
    {
        protected override string[] GetChoices(RsTask task)
        {
            return task.DataDeclarations.Select(d => d.ModuleName).Where(m => !string.IsNullOrEmpty(m)).Distinct().ToArray();
        }
    }
}

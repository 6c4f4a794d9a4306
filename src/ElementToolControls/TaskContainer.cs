/*
 * Lets a property grid pick an RsTask by name: TaskContainer wraps a task and shows its name, and
 * TaskContainerConverter lists the tasks of every IRC5 controller in the active station and turns
 * a chosen name back into a wrapper. Each listing builds new wrappers, so the object returned by
 * ConvertFrom is never one handed out earlier.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using ABB.Robotics.RobotStudio.Stations;

namespace ValleTia.ElementToolControls
{
    /// <summary>A task as a choice in a grid or a combo box, shown by its name.</summary>
    public class TaskContainer
    {
        public TaskContainer(RsTask task) { Task = task; }

        public RsTask Task { get; }

        public override string ToString() => Task != null ? Task.Name : string.Empty;
    }

    /// <summary>Offers the tasks of the active station; a task is chosen by its name.</summary>
    public class TaskContainerConverter : TypeConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context) => true;
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context) => true;

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            Station station = Station.ActiveStation;
            // With no active station the list is empty, so every name then fails in ConvertFrom.
            TaskContainer[] tasks = station == null ? new TaskContainer[0]
                : station.Irc5Controllers.SelectMany(c => c.Tasks).Select(t => new TaskContainer(t)).ToArray();
            return new StandardValuesCollection(tasks);
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string name = value as string;
            if (name == null)
            {
                return base.ConvertFrom(context, culture, value);
            }
            // Names are compared exactly; when two controllers have a task of the same name, the
            // one from the first controller in the list wins.
            TaskContainer task = GetStandardValues(context).Cast<TaskContainer>().FirstOrDefault(t => t.Task.Name == name);
            if (task == null)
            {
                throw new FormatException(string.Format("There is no task {0}.", name));
            }
            return task;
        }
    }
}

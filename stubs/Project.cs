// Stand-in for the host SDK's project model: objects with names and parents, the selection, the
// options store and the log. Plain and in memory; only the members the plug-in calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ABB.Robotics.RobotStudio
{
    public enum ProjectObjectChangeType { Added, Removed, Moved, Modify, PropertyChanged, Renamed }

    public class ProjectObjectChangedEventArgs : EventArgs
    {
        public ProjectObjectChangedEventArgs(ProjectObject changed, ProjectObjectChangeType type) { ChangedObject = changed; ChangeType = type; }
        public ProjectObject ChangedObject { get; }
        public ProjectObjectChangeType ChangeType { get; }
    }

    public delegate void ProjectObjectChangedEventHandler(object sender, ProjectObjectChangedEventArgs e);

    public partial class ProjectObject
    {
        private string _name;
        public virtual string Name
        {
            get { return _name; }
            set { bool renamed = _name != null && _name != value; _name = value; RaiseChanged(this, renamed ? ProjectObjectChangeType.Renamed : ProjectObjectChangeType.Modify); }
        }

        public ProjectObject Parent { get; internal set; }

        public Dictionary<string, object> Attributes { get; } = new Dictionary<string, object>();

        public ABB.Robotics.RobotStudio.Stations.Project ContainingProject => GetInternalParentOfType<ABB.Robotics.RobotStudio.Stations.Project>(true);

        public T GetInternalParentOfType<T>() where T : class => GetInternalParentOfType<T>(false);

        private T GetInternalParentOfType<T>(bool includeSelf) where T : class
        {
            for (ProjectObject o = includeSelf ? this : Parent; o != null; o = o.Parent)
                if (o is T t) return t;
            return null;
        }

        public static event ProjectObjectChangedEventHandler ProjectObjectChanged;

        public static void RaiseChanged(ProjectObject o, ProjectObjectChangeType type) =>
            ProjectObjectChanged?.Invoke(o, new ProjectObjectChangedEventArgs(o, type));

        public override string ToString() => Name;
    }

    /// <summary>Children of an object: adding sets the parent, and the change is announced.</summary>
    public class ProjectObjectCollection<T> : Collection<T> where T : ProjectObject
    {
        private readonly ProjectObject _owner;
        public ProjectObjectCollection(ProjectObject owner) { _owner = owner; }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            item.Parent = _owner;
            ProjectObject.RaiseChanged(item, ProjectObjectChangeType.Added);
        }

        protected override void RemoveItem(int index)
        {
            T item = this[index];
            base.RemoveItem(index);
            item.Parent = null;
            ProjectObject.RaiseChanged(item, ProjectObjectChangeType.Removed);
        }

        public T this[string name] => this.FirstOrDefault(o => o.Name == name);
        public bool Contains(string name) => this[name] != null;
    }

    public enum SelectionReason { UserSelected, Programmatic }

    /// <summary>The host's selection: ordered, without duplicates; each change is announced.</summary>
    public class ProjectSelection : IEnumerable<object>
    {
        private readonly List<object> _items = new List<object>();

        public event EventHandler SelectionChanged;

        public int Count => _items.Count;
        public object SingleSelectedObject => _items.Count == 1 ? _items[0] : null;
        public object this[int index] => _items[index];

        public void Add(object o, SelectionReason reason = SelectionReason.UserSelected)
        {
            if (!_items.Contains(o)) { _items.Add(o); SelectionChanged?.Invoke(this, EventArgs.Empty); }
        }

        public void Clear()
        {
            if (_items.Count == 0) return;
            _items.Clear();
            SelectionChanged?.Invoke(this, EventArgs.Empty);
        }

        public object[] ToArray() => _items.ToArray();
        public IEnumerator<object> GetEnumerator() => _items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>
    /// The host's selection (static SelectedObjects); an instance is the fixed set a tool window
    /// works on.
    /// </summary>
    public class Selection : IEnumerable<object>
    {
        public static ProjectSelection SelectedObjects { get; } = new ProjectSelection();

        private readonly object[] _items;
        public Selection(object[] items) { _items = items; }

        public int Length => _items.Length;
        public object this[int index] => _items[index];
        public IEnumerator<object> GetEnumerator() => ((IEnumerable<object>)_items).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>The host's settings store, holding a default for each key the plug-in reads.</summary>
    public static class Options
    {
        private static readonly Dictionary<string, object> _values = new Dictionary<string, object>
        {
            ["RobotStudio/CreateToolDataTool.SetToolAsActive"] = true,
            ["RobotStudio/CreateToolDataTool.ToolStorageType"] = 0,
            ["RobotStudio/CreateWorkObjectTool.SetWorkobjectAsActive"] = true,
            ["RobotStudio/CreateWorkObjectTool.WobjStorageType"] = 0,
            ["RobotStudio/Graphics.FrameSize.Current"] = 0.1,
            ["RobotStudio/Graphics.SelectionPreview"] = true,
            ["RobotStudio/Mechanism.ApproachVector"] = 2,
            ["RobotStudio/Mechanism.TravelVector"] = 0,
            ["RobotStudio/Orientation.AsQuaternions"] = false,
            ["RobotStudio/Rapid.NotificationDefaultDataUsage"] = true,
            ["RobotStudio/SyncDataToolData.ModuleName"] = "Module1",
            ["RobotStudio/SyncDataWorkObject.ModuleName"] = "Module1",
        };

        public static object GetValue(string category, string key) =>
            _values.TryGetValue(category + "/" + key, out object v) ? v : null;

        public static void SetValue(string category, string key, object value) => _values[category + "/" + key] = value;

        public static void SetDefaultValue(string category, string key, object value)
        {
            if (!_values.ContainsKey(category + "/" + key)) SetValue(category, key, value);
        }
    }

    public enum LogMessageSeverity { Information, Warning, Error }

    public class LogMessage
    {
        public LogMessage(string text, LogMessageSeverity severity = LogMessageSeverity.Information) { Text = text; Severity = severity; }
        public string Text { get; }
        public LogMessageSeverity Severity { get; }
        public override string ToString() => Severity + ": " + Text;
    }

    /// <summary>The host's output log; the host window shows it.</summary>
    public static class Logger
    {
        public static List<LogMessage> Messages { get; } = new List<LogMessage>();
        public static event EventHandler<LogMessage> MessageAdded;

        public static void AddMessage(LogMessage message)
        {
            Messages.Add(message);
            MessageAdded?.Invoke(null, message);
        }
    }
}

// Stand-in of the host's reference coordinate systems: the frames a tool's values may be entered
// relative to, and the set of them a tool offers with the current choice.
using System;
using System.Collections.ObjectModel;
using ABB.Robotics.Math;

namespace ABB.Robotics.RobotStudio.Stations.Forms
{
    public partial class RefCoordSys
    {
        private RefCoordSysItem _current;

        public ObservableCollection<RefCoordSysItem> Items { get; } = new ObservableCollection<RefCoordSysItem>();

        public RefCoordSysItem Current
        {
            get { return _current; }
            set { _current = value; CurrentChanged?.Invoke(this, EventArgs.Empty); }
        }

        public event EventHandler CurrentChanged;
    }

    /// <summary>A reference frame: Transform.GlobalMatrix is where it is in the station.</summary>
    public abstract partial class RefCoordSysItem
    {
        protected RefCoordSysItem(string name)
        {
            Name = name;
            Text = name;
            Transform = new Transform(() => Matrix4.Identity);
        }

        public string Name { get; }
        /// <summary>The text shown for it.</summary>
        public string Text { get; set; }
        public Transform Transform { get; }
        public override string ToString() => Text;
    }

    /// <summary>The station world.</summary>
    public partial class WorldRefCoordSys : RefCoordSysItem
    {
        public WorldRefCoordSys(string name) : base(name) { }
    }

    /// <summary>The user coordinate system: the world until the user sets another frame (Transform.Matrix).</summary>
    public partial class UcsRefCoordSys : RefCoordSysItem
    {
        public UcsRefCoordSys(string name) : base(name) { }
    }

    /// <summary>The edited object's own frame; the tool that offers it says which frame that is.</summary>
    public partial class LocalRefCoordSys : RefCoordSysItem
    {
        public LocalRefCoordSys(string name) : base(name) { }
    }
}

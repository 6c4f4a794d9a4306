// Stand-in of the host's reference chooser: a drop-down list of a RefCoordSys's frames that sets
// its current frame.
using System;
using System.Collections.Specialized;
using System.Windows.Forms;

namespace ABB.Robotics.RobotStudio.Stations.Forms
{
    public partial class ReferenceComboBox : ComboBox
    {
        private RefCoordSys _refCoordSys;
        private bool _filling;

        public ReferenceComboBox() { DropDownStyle = ComboBoxStyle.DropDownList; }

        public double GraphicalFrameSize { get; set; }
        public int GraphicalFrameWidth { get; set; }
        public bool ShowGraphicalFrame { get; set; }

        public RefCoordSys RefCoordSys
        {
            get { return _refCoordSys; }
            set
            {
                if (_refCoordSys != null)
                {
                    _refCoordSys.Items.CollectionChanged -= OnItemsChanged;
                    _refCoordSys.CurrentChanged -= OnCurrentChanged;
                }
                _refCoordSys = value;
                if (value != null)
                {
                    value.Items.CollectionChanged += OnItemsChanged;
                    value.CurrentChanged += OnCurrentChanged;
                }
                Fill();
            }
        }

        /// <summary>Raised when the user chooses another frame (RefCoordSys.Current is then set).</summary>
        public event EventHandler SelectionChanged;

        private void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e) => Fill();
        private void OnCurrentChanged(object sender, EventArgs e)
        {
            bool filling = _filling;
            _filling = true;
            SelectedItem = _refCoordSys.Current;
            _filling = filling;
        }

        private void Fill()
        {
            _filling = true;
            Items.Clear();
            if (_refCoordSys != null)
            {
                foreach (RefCoordSysItem item in _refCoordSys.Items) Items.Add(item);
                SelectedItem = _refCoordSys.Current;
            }
            _filling = false;
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            if (_filling || _refCoordSys == null || SelectedItem == null) return;
            _refCoordSys.Current = (RefCoordSysItem)SelectedItem;
            SelectionChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}

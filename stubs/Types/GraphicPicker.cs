// Stand-in of the host's picker: how a view picks (selection and snap modes) and the pick events.
// The host raises a pick with the picked object and position: first the preview (hover), then the
// pick; a pick that no handler cancels selects the object.
using System;
using System.Windows.Forms;
using ABB.Robotics.Math;

namespace ABB.Robotics.RobotStudio.Stations.Forms
{
    /// <summary>What a pick selects (flags; the plug-in sets a raw value).</summary>
    [Flags]
    public enum SelectionModes { }

    /// <summary>Which points a pick snaps to (the plug-in sets a raw value).</summary>
    public enum SnapMode { }

    public class GraphicPickEventArgs : EventArgs
    {
        public GraphicPickEventArgs(object pickedObject, Vector3 pickedPosition) { PickedObject = pickedObject; PickedPosition = pickedPosition; }
        public object PickedObject { get; }
        public Vector3 PickedPosition { get; }
        public bool CancelSelection { get; set; }
        /// <summary>The cursor a preview handler asks for (null: the default).</summary>
        public Cursor Cursor { get; set; }
    }

    public delegate void GraphicPickEventHandler(object sender, GraphicPickEventArgs e);

    public partial class GraphicPicker
    {
        public SelectionModes SelectionMode { get; set; }
        public SnapMode SnapMode { get; set; }
        public bool SelectionPreview { get; set; } = true;

        public static event GraphicPickEventHandler GraphicPick;
        public static event GraphicPickEventHandler GraphicPickPreview;

        /// <summary>The user hovers over the object at position, then clicks it.</summary>
        public static GraphicPickEventArgs Pick(object pickedObject, Vector3 position)
        {
            GraphicPickPreview?.Invoke(null, new GraphicPickEventArgs(pickedObject, position));
            var e = new GraphicPickEventArgs(pickedObject, position);
            GraphicPick?.Invoke(null, e);
            if (!e.CancelSelection)
            {
                Selection.SelectedObjects.Clear();
                Selection.SelectedObjects.Add(pickedObject);
            }
            return e;
        }

        /// <summary>The user hovers over the object at position; returns the preview's answer.</summary>
        public static GraphicPickEventArgs PickPreview(object pickedObject, Vector3 position)
        {
            var e = new GraphicPickEventArgs(pickedObject, position);
            GraphicPickPreview?.Invoke(null, e);
            return e;
        }
    }
}

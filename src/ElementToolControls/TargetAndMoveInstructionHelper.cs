using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ABB.Robotics.Math;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Stations;
using ABB.Robotics.RobotStudio.Stations.Forms;
using ValleTia.ElementCommands;
using ValleTia.StationLogic;

namespace ValleTia.ElementToolControls
{
	/// <summary>
	/// Keeps the positions entered in the create-target and insert-move-instruction tools and
	/// makes targets and move instructions of them. The positions are held relative to the work
	/// object the tool shows; the list box lists them in that work object (mm), and its last item
	/// is the entry being edited, which is not a position yet.
	/// </summary>
	public class TargetAndMoveInstructionHelper
	{
		/// <summary>A stored position, relative to the helper's work object, and its marker.</summary>
		private class PositionEntry
		{
			public Matrix4 Frame;
			public List<TemporaryGraphic> Marker = new List<TemporaryGraphic>();

			public override string ToString()
			{
				Vector3 p = Frame.Translation * 1000;
				return string.Format("{0:0.00}, {1:0.00}, {2:0.00}", p.x, p.y, p.z);
			}
		}

		private readonly ElementNameServices m_Services = new ElementNameServices();
		private RsWorkObject m_WorkObject;
		private Matrix4 m_DefaultFrame = Matrix4.Identity;

		/// <summary>
		/// The tool's list box and name box; the tool passes them with each call as well, so the
		/// helper keeps no reference to them.
		/// </summary>
		public TargetAndMoveInstructionHelper(ListBox listBoxCoordinates, TextBox textBoxTargetName)
		{
		}

		/// <summary>True after StorePosition has added a position (rather than modified one).</summary>
		public bool NewListBoxObject { get; set; }

		#region Combo boxes

		/// <summary>Lists the station's tasks and selects the given one; returns the selected task.</summary>
		public static RsTask FillTaskComboBox(ComboBox comboBox, RsTask task)
		{
			Station station = Station.ActiveStation;
			RsTask[] tasks = station == null ? new RsTask[0] : station.Irc5Controllers.SelectMany(c => c.Tasks).ToArray();
			comboBox.Items.Clear();
			foreach (RsTask t in tasks)
			{
				comboBox.Items.Add(new TaskContainer(t));
			}
			int index = Array.IndexOf(tasks, task);
			comboBox.SelectedIndex = index >= 0 ? index : (tasks.Length > 0 ? 0 : -1);
			return (comboBox.SelectedItem as TaskContainer)?.Task;
		}

		/// <summary>
		/// Lists the task's work objects and selects the current one, else the task's active one,
		/// else the first; returns the selection (null when the task has none).
		/// </summary>
		public static RsWorkObject FillWorkObjectComboBox(ComboBox comboBox, RsTask task, RsWorkObject current)
		{
			RsWorkObject[] workObjects = task == null ? new RsWorkObject[0] : task.DataDeclarations.OfType<RsWorkObject>().ToArray();
			return Fill(comboBox, workObjects, current, task?.ActiveWorkObject);
		}

		/// <summary>
		/// Lists the task's paths and selects the current one, else the task's active one, else the
		/// first; returns the selection (null when the task has none).
		/// </summary>
		public static RsPathProcedure FillPathComboBox(ComboBox comboBox, RsTask task, RsPathProcedure current)
		{
			RsPathProcedure[] paths = task == null ? new RsPathProcedure[0] : task.PathProcedures.ToArray();
			return Fill(comboBox, paths, current, task?.ActivePathProcedure);
		}

		private static T Fill<T>(ComboBox comboBox, T[] items, T current, T active) where T : class
		{
			comboBox.Items.Clear();
			comboBox.Items.AddRange(items);
			T chosen = items.Contains(current) ? current : items.Contains(active) ? active : items.FirstOrDefault();
			comboBox.SelectedItem = chosen;
			return chosen;
		}

		/// <summary>The selected path (or the path of the selected instruction), else the task's active path.</summary>
		public RsPathProcedure GetSelectedOrActivePath(RsTask task)
		{
			object selected = Selection.SelectedObjects.SingleSelectedObject;
			RsPathProcedure path = selected as RsPathProcedure ?? (selected as RsInstruction)?.Parent as RsPathProcedure;
			if (path != null && (task == null || path.Parent == task))
			{
				return path;
			}
			task = task ?? Station.ActiveStation?.ActiveTask;
			return task?.ActivePathProcedure ?? task?.PathProcedures.FirstOrDefault();
		}

		/// <summary>The selected work object (or that of the selected target), else the task's active one.</summary>
		public RsWorkObject GetSelectedOrActiveWorkObject(RsTask task)
		{
			object selected = Selection.SelectedObjects.SingleSelectedObject;
			RsWorkObject workObject = selected as RsWorkObject ?? (selected as RsTarget)?.WorkObject;
			if (workObject != null && (task == null || workObject.Parent == task))
			{
				return workObject;
			}
			task = task ?? Station.ActiveStation?.ActiveTask;
			return task?.ActiveWorkObject;
		}

		#endregion

		#region Reference conversion

		private static Matrix4 ReferenceMatrix(ReferenceComboBox referenceComboBox)
		{
			return referenceComboBox.RefCoordSys?.Current?.Transform.GlobalMatrix ?? Matrix4.Identity;
		}

		private static Matrix4 WorkObjectMatrix(RsWorkObject workObject)
		{
			return workObject == null ? Matrix4.Identity : workObject.ObjectFrame.GlobalMatrix;
		}

		/// <summary>The entered pose in the world: the reference's frame times the entered frame.</summary>
		private static Matrix4 EnteredWorldFrame(PositionControl positionControl, OrientationControl orientationControl, ReferenceComboBox referenceComboBox)
		{
			return ReferenceMatrix(referenceComboBox) * new Matrix4(positionControl.Value, orientationControl.Value);
		}

		/// <summary>Shows a world pose in the current reference.</summary>
		private static void ShowWorldFrame(Matrix4 world, PositionControl positionControl, OrientationControl orientationControl, ReferenceComboBox referenceComboBox)
		{
			Matrix4 shown = ReferenceMatrix(referenceComboBox).Inverse() * world;
			positionControl.Value = shown.Translation;
			orientationControl.Value = shown.EulerZYX;
		}

		/// <summary>The parent reference is the work object chosen in the combo box.</summary>
		public void UpdateWorkObject(ParentRefCoordSys parentRefCoordSys, ComboBox comboBoxWorkObject)
		{
			parentRefCoordSys.Transform.Matrix = WorkObjectMatrix(comboBoxWorkObject.SelectedItem as RsWorkObject);
		}

		/// <summary>
		/// The positions keep their place in the world and are held relative to the work object now
		/// chosen; the list shows them in it.
		/// </summary>
		public void RecalculateCoordinatesToNewWorkobject(ListBox listBox, ParentRefCoordSys parentRefCoordSys, ComboBox comboBoxWorkObject)
		{
			RsWorkObject newWorkObject = comboBoxWorkObject.SelectedItem as RsWorkObject;
			Matrix4 toNew = WorkObjectMatrix(newWorkObject).Inverse() * WorkObjectMatrix(m_WorkObject);
			for (int i = 0; i < listBox.Items.Count; i++)
			{
				PositionEntry entry = listBox.Items[i] as PositionEntry;
				if (entry != null)
				{
					entry.Frame = toNew * entry.Frame;
					listBox.Items[i] = entry;
				}
			}
			m_WorkObject = newWorkObject;
		}

		#endregion

		#region List edits

		/// <summary>
		/// Stores the entered pose: as a new position when the last (new) entry is selected, else
		/// into the selected position. Aligning the orientation to the closest part needs the
		/// station's geometry and is not done; the entered orientation is kept.
		/// </summary>
		public void StorePosition(ListBox listBox, PositionControl positionControl, OrientationControl orientationControl, ReferenceComboBox referenceComboBox, ComboBox comboBoxWorkObject, bool alignWithClosestPart)
		{
			if (m_WorkObject == null)
			{
				m_WorkObject = comboBoxWorkObject.SelectedItem as RsWorkObject;
			}
			Matrix4 frame = WorkObjectMatrix(m_WorkObject).Inverse() * EnteredWorldFrame(positionControl, orientationControl, referenceComboBox);

			int last = listBox.Items.Count - 1;
			int index = listBox.SelectedIndex;
			if (index < 0 || index >= last)
			{
				PositionEntry entry = new PositionEntry { Frame = frame };
				listBox.Items.Insert(Math.Max(last, 0), entry);
				DrawMarker(entry);
				NewListBoxObject = true;
			}
			else
			{
				PositionEntry entry = (PositionEntry)listBox.Items[index];
				entry.Frame = frame;
				listBox.Items[index] = entry;
				DrawMarker(entry);
				NewListBoxObject = false;
			}
		}

		/// <summary>Removes the selected position; the new entry stays.</summary>
		public void RemoveListBoxItem(ListBox listBox)
		{
			int index = listBox.SelectedIndex;
			if (index < 0 || index >= listBox.Items.Count - 1)
			{
				return;
			}
			DeleteMarker((PositionEntry)listBox.Items[index]);
			listBox.Items.RemoveAt(index);
			listBox.SelectedIndex = Math.Min(index, listBox.Items.Count - 1);
		}

		/// <summary>A selected position is shown in the controls, in the current reference.</summary>
		public void ListBoxSelectionChanged(ListBox listBox, PositionControl positionControl, OrientationControl orientationControl, ReferenceComboBox referenceComboBox)
		{
			PositionEntry entry = listBox.SelectedItem as PositionEntry;
			if (entry != null)
			{
				ShowWorldFrame(WorkObjectMatrix(m_WorkObject) * entry.Frame, positionControl, orientationControl, referenceComboBox);
			}
		}

		/// <summary>The entered pose is the one the controls go back to when cleared.</summary>
		public void SetValuesAsDefault(PositionControl positionControl, OrientationControl orientationControl, ReferenceComboBox referenceComboBox, ComboBox comboBoxWorkObject, TextBox textBoxTargetName, TextBox textBoxNormalToSurfacePart)
		{
			m_DefaultFrame = EnteredWorldFrame(positionControl, orientationControl, referenceComboBox);
			comboBoxWorkObject.ForeColor = SystemColors.WindowText;
			textBoxTargetName.ForeColor = SystemColors.WindowText;
			textBoxNormalToSurfacePart.ForeColor = SystemColors.WindowText;
		}

		/// <summary>
		/// Empties the list (leaving the new entry), removes the markers, puts the default pose
		/// into the controls and the next free name into the name box.
		/// </summary>
		public void ClearValues(ListBox listBox, PositionControl positionControl, OrientationControl orientationControl, ReferenceComboBox referenceComboBox, ComboBox comboBoxWorkObject, TextBox textBoxTargetName, TextBox textBoxNormalToSurfacePart)
		{
			foreach (PositionEntry entry in listBox.Items.OfType<PositionEntry>())
			{
				DeleteMarker(entry);
			}
			listBox.Items.Clear();
			listBox.Items.Add(ElementToolControl.NEW_POSITION_ITEM);
			listBox.SelectedIndex = 0;
			ShowWorldFrame(m_DefaultFrame, positionControl, orientationControl, referenceComboBox);
			textBoxTargetName.Text = m_Services.UpdateTargetName("");
			textBoxNormalToSurfacePart.Text = string.Empty;
			NewListBoxObject = false;
		}

		/// <summary>A name that is no valid data name or is taken in the task is replaced by the next free one.</summary>
		public void TargetNameLeaveTextBox(TextBox textBoxTargetName, ComboBox comboBoxWorkObject, ComboBox comboBoxTask)
		{
			RsTask task = (comboBoxTask.SelectedItem as TaskContainer)?.Task;
			if (!IsFreeName(task, textBoxTargetName.Text))
			{
				textBoxTargetName.Text = m_Services.UpdateTargetName(textBoxTargetName.Text);
			}
		}

		private static bool IsFreeName(RsTask task, string name)
		{
			return name != null && ValidateWorkObject.IsValidName(name)
				&& (task == null || (!ValidateWorkObject.IsDeclared(task, name) && !ValidateWorkObject.IsNamed(task.Targets, name)));
		}

		/// <summary>The colour of a value that has not been confirmed yet.</summary>
		public Color GetUnconfirmedColor()
		{
			return Color.Blue;
		}

		#endregion

		#region Temporary graphics

		private void DrawMarker(PositionEntry entry)
		{
			DeleteMarker(entry);
			Matrix4 world = WorkObjectMatrix(m_WorkObject) * entry.Frame;
			double size = (double)Options.GetValue("RobotStudio", "Graphics.FrameSize.Current");
			var graphics = GraphicControl.ActiveGraphicControl.TemporaryGraphics;
			Vector3 origin = world.Translation;
			entry.Marker.Add(graphics.DrawLine(origin, origin + world.GetAxisVector(Axis.X) * size, 2, Color.Red));
			entry.Marker.Add(graphics.DrawLine(origin, origin + world.GetAxisVector(Axis.Y) * size, 2, Color.Green));
			entry.Marker.Add(graphics.DrawLine(origin, origin + world.GetAxisVector(Axis.Z) * size, 2, Color.Blue));
		}

		private static void DeleteMarker(PositionEntry entry)
		{
			foreach (TemporaryGraphic graphic in entry.Marker)
			{
				graphic.Delete();
			}
			entry.Marker.Clear();
		}

		/// <summary>Draws the marker of every position anew.</summary>
		public void UpdateAllTempGraphicalObject(ListBox listBox)
		{
			foreach (PositionEntry entry in listBox.Items.OfType<PositionEntry>())
			{
				DrawMarker(entry);
			}
		}

		#endregion

		#region Create

		/// <summary>
		/// Makes, for each stored position, a robtarget and a target in the chosen work object,
		/// named from the name box on by the naming service, and, when asked, a move instruction
		/// to it in the chosen path made from the active process template. The moves go after the
		/// selected instruction when it is in that path (insertAfterSelection), else at the end.
		/// Then the values are cleared. Returns whether the tool keeps offering Create: false only
		/// after targets were made when closeAfterCreate is set.
		/// </summary>
		public bool CreateTargetAndMoveInstruction(bool createMoveInstructions, ParentRefCoordSys parentRefCoordSys, ListBox listBox, PositionControl positionControl, OrientationControl orientationControl, ReferenceComboBox referenceComboBox, ComboBox comboBoxWorkObject,
			TextBox textBoxTargetName, TextBox textBoxNormalToSurfacePart, RsInstruction selectedInstruction, bool insertAfterSelection, bool closeAfterCreate, ComboBox comboBoxPathProcedure)
		{
			RsTask task = Station.ActiveStation?.ActiveTask;
			PositionEntry[] entries = listBox.Items.OfType<PositionEntry>().ToArray();
			if (task == null || entries.Length == 0)
			{
				return true;
			}
			RsWorkObject workObject = comboBoxWorkObject.SelectedItem as RsWorkObject ?? task.ActiveWorkObject;
			RsPathProcedure path = createMoveInstructions ? comboBoxPathProcedure.SelectedItem as RsPathProcedure : null;
			RsProcessTemplate template = task.ActiveProcessDefinition?.ActiveProcessTemplate;
			// One point makes no circle: a template's circular motion gives a linear move.
			MotionType motionType = template != null && template.ActiveMotionType == MotionType.Joint ? MotionType.Joint : MotionType.Linear;

			int insertIndex = path == null ? 0 : path.Instructions.Count;
			if (path != null && insertAfterSelection && selectedInstruction != null && selectedInstruction.Parent == path)
			{
				insertIndex = path.Instructions.IndexOf(selectedInstruction) + 1;
			}

			Matrix4 toWorkObject = WorkObjectMatrix(workObject).Inverse() * WorkObjectMatrix(m_WorkObject);
			string name = textBoxTargetName.Text;
			foreach (PositionEntry entry in entries)
			{
				if (!IsFreeName(task, name))
				{
					name = m_Services.UpdateTargetName(name);
				}
				RsRobTarget robTarget = new RsRobTarget();
				robTarget.Frame.Matrix = toWorkObject * entry.Frame;
				RsTarget target = ElementCommandServices.CreateTarget(workObject, robTarget, name);

				if (path != null)
				{
					path.Instructions.Insert(insertIndex++, ElementCommandServices.CreateMoveInstruction(workObject, target, task.ActiveTool, motionType));
				}
			}

			ClearValues(listBox, positionControl, orientationControl, referenceComboBox, comboBoxWorkObject, textBoxTargetName, textBoxNormalToSurfacePart);
			return !closeAfterCreate;
		}

		#endregion
	}
}

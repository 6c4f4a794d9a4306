/*
 * Checks whether the task's mechanism can reach the robot targets, joint targets and move
 * instructions found in the selection, and colours each one in the station as good, bad or
 * unknown. A selection change rebuilds the list of view-model items. Project changes mark affected
 * items as needing a check, and each idle tick runs the pending checks. The checks run inside one
 * undo step with the static IsUpdating flag set, so items ignore the changes the checks themselves
 * cause. Each item subscribes to its task's active-tool event and must be detached before it is
 * dropped.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Environment;
using ABB.Robotics.RobotStudio.Stations;
using ABB.Robotics.RobotStudio.Stations.Forms;
using RobotStudio.API.Internal;
using System.Threading.Tasks;
using System.Linq; 

namespace ValleTia.ElementToolControls
{
  public class ReachabilityTool : ToolControlBase
  {
    private System.Windows.Forms.Integration.ElementHost elementHost1;
    private ReachabilityCtrl reachabilityCtrl1;

    /// <summary>
    /// View-model items bound to the list view. The collection is rebuilt on every selection change
    /// and read by the idle and project-change handlers.
    /// </summary>
    ObservableCollection<VmReachabilityItem> _items = new ObservableCollection<VmReachabilityItem>();

    public ReachabilityTool()
    {
      InitializeComponent();
      // The list binds to this collection instance, so it is emptied and refilled, never replaced.
      reachabilityCtrl1.listView.DataContext = _items;
      
      // Both events are reached through the type name, so they are static and hold this tool until
      // Dispose removes the handlers.
      ProjectObject.ProjectObjectChanged += ProjectObject_ProjectObjectChanged;
      UIEnvironment.Idle += UIEnvironment_Idle;
    }

    protected override void Dispose(bool disposing)
    {
      // Reset clears highlights and detaches items. Any exception from it is dropped so the
      // unsubscriptions and base disposal still run.
      try { Reset(); }
      catch { }
      UIEnvironment.Idle -= UIEnvironment_Idle;
      ProjectObject.ProjectObjectChanged -= ProjectObject_ProjectObjectChanged;
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReachabilityTool));
      this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
      this.reachabilityCtrl1 = new ValleTia.ElementToolControls.ReachabilityCtrl();
      this.SuspendLayout();
      // 
      // elementHost1
      // 
      resources.ApplyResources(this.elementHost1, "elementHost1");
      this.elementHost1.Name = "elementHost1";
      this.elementHost1.Child = this.reachabilityCtrl1;
      // 
      // ReachabilityTool
      // 
      this.AdjustableHeight = true;
      resources.ApplyResources(this, "$this");
      this.Controls.Add(this.elementHost1);
      this.Name = "ReachabilityTool";
      this.NeedsSelection = true;
      this.ShowCloseButton = true;
      this.StickySelection = true;
      this.SelectionChanged += new System.EventHandler(this.ReachabilityTool_SelectionChanged);
      this.ResumeLayout(false);

    }

    /// <summary>
    /// Runs on every idle tick, and UpdateReach returns at once unless some item needs a check.
    /// Because the method is async void, an exception is logged here instead of escaping to the
    /// caller.
    /// </summary>
    async void UIEnvironment_Idle(object sender, EventArgs e)
    {
      try
      {
        await UpdateReach();
      }
      catch (Exception ex)
      {
        ABB.Robotics.RobotStudio.Diagnostics.ApplicationLogger.LogException(ex);
      }
    }

    /// <summary>
    /// Every item gets the change and decides for itself whether it touches what the item checks.
    /// </summary>
    void ProjectObject_ProjectObjectChanged(object sender, ProjectObjectChangedEventArgs e)
    {
      foreach (var item in _items)
      {
        item.OnProjectObjectChange(e);
      }
    }

    void ReachabilityTool_SelectionChanged(object sender, EventArgs e)
    {
      // Old items are un-highlighted and detached first. Each new item starts with NeedUpdate set,
      // so the next idle tick checks it.
      Reset();
      foreach (var obj in Selection.Cast<ABB.Robotics.RobotStudio.ProjectObject>())
      {
        if (obj is RsTarget || obj is RsJointTarget || obj is RsMoveInstruction)
        {
          _items.Add(new VmReachabilityItem(obj));
        }
        else if (obj is RsWorkObject)
        {
          // A work object expands to every target in its parent task that uses it, which relies on
          // the work object sitting directly under a task.
          foreach (var t in (obj.Parent as RsTask).FindTargetsByWorkObject((RsWorkObject)obj))
          {
            _items.Add(new VmReachabilityItem(t));
          }
        }
        else if (obj is RsPathProcedure)
        {
          // A path procedure expands to its move instructions only; other instructions get no row.
          foreach (var mi in ((RsPathProcedure)obj).Instructions.OfType<RsMoveInstruction>())
          {
            _items.Add(new VmReachabilityItem(mi));
          }
        }
      }
    }

    /// <summary>
    /// Setting each item to Unknown before clearing removes its highlight from the station.
    /// Clearing the list alone would leave the colours shown. Detach lets the task drop the item.
    /// </summary>
    void Reset()
    {
      foreach (var item in _items)
      {
        item.State = ReachabilityState.Unknown;
        item.Detach();
      }
      _items.Clear();
    }

    /// <summary>
    /// Static so the items can read it; it is true only while UpdateReach runs its checks.
    /// </summary>
    internal static bool IsUpdating { get; private set; }

    async Task UpdateReach()
    {
      // Idle can fire again while a check is awaited, and this flag keeps a second pass from
      // starting.
      if (IsUpdating)
        return;

      if (ABB.Robotics.RobotStudio.Project.UndoContext.IsInUndoStep)
        return;

      // In these simulator states nothing is checked, and NeedUpdate stays set, so the items are
      // retried on a later idle tick.
      if (Simulator.State == SimulationState.Editing || Simulator.State == SimulationState.VirtualTimeSim)
        return;

      if (!_items.Any(i => i.NeedUpdate))
      {
        return;
      }
      try
      {
        IsUpdating = true;
        System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
        // Opens the undo step that the finally block ends, so the axis values and unit activation
        // modes changed by the checks fall inside it.
        ABB.Robotics.RobotStudio.Project.UndoContext.AppendToUndoStep(null);
        // ToArray takes a snapshot, so changes to the items while a check is awaited don't disturb
        // the loop.
        foreach (var item in _items.Where(i => i.NeedUpdate).ToArray())
        {
          try
          {
            RsIrc5Controller controller = item.Object.GetInternalParentOfType<RsIrc5Controller>();

            // Items without a controller, or whose controller is not executing RAPID, keep
            // NeedUpdate set and are retried later.
            if (controller == null)
              continue;

            if (controller.SystemState != SystemState.Executing_Rapid)
              continue;

            RsTarget target = item.Object as RsTarget;
            RsJointTarget jointTarget = item.Object as RsJointTarget;
            RsMoveInstruction mi = item.Object as RsMoveInstruction;

            if (target != null)
            {
              RsTask task = target.Parent as RsTask;
              // A target is checked with its robtarget, its own work object and the task's
              // currently active tool.
              item.State = await CheckReach(task, target.RobTarget, target.WorkObject, task.ActiveTool);
            }
            else if (jointTarget != null)
            {
              RsTask task = jointTarget.Parent as RsTask;
              // A joint target is only compared with the joint limits, so it needs no work object
              // or tool.
              item.State = await CheckReach(task, jointTarget, null, null);

            }
            else if (mi != null)
            {
              RsPathProcedure pathProc = mi.Parent as RsPathProcedure;
              RsTask task = pathProc.Parent as RsTask;

              // Replays, in order, the ActUnit and DeactUnit instructions that come before this
              // move in its procedure. Each unit named by the MechUnit argument then has the
              // activation mode it would have at this move. A unit that doesn't allow the change
              // keeps its mode.
              foreach (var ai in pathProc.Instructions.TakeWhile(i => i != mi).OfType<RsActionInstruction>().Where(a => a.Name == "ActUnit" || a.Name == "DeactUnit"))
              {
                foreach (var mechUnit in RsIrc5Controller.FindMechanicalUnitsByTask(task).Where(mu => mu.Name == ai.InstructionArguments["MechUnit"].Value))
                {
                  if (ai.Name == "ActUnit" && mechUnit.ActivationAllowed)
                  {
                    mechUnit.ActivationMode = MechanicalUnitActivationMode.Active;
                  }
                  else if (ai.Name == "DeactUnit" && mechUnit.DeactivationAllowed)
                  {
                    mechUnit.ActivationMode = MechanicalUnitActivationMode.Inactive;
                  }
                }
              }

              var toPoint = mi.GetToPointArgument();
              var viaPoint = mi.GetViaPointArgument();
              var cirPoint = mi.GetCirPointArgument();
              var toJointPoint = mi.GetToJointPosArgument();
              var wobjArg = mi.GetWObjArgument();
              var toolArg = mi.GetToolArgument();

              // An absent or disabled tool or work object argument falls back to tool0 or wobj0.
              // Names are looked up from the procedure's module scope, and a declaration of
              // another type gives null.
              RsToolData tool = task.FindDataDeclarationFromModuleScope((toolArg != null && toolArg.Enabled) ? toolArg.Value : "tool0", pathProc.ModuleName) as RsToolData;
              RsWorkObject wobj = task.FindDataDeclarationFromModuleScope((wobjArg != null && wobjArg.Enabled) ? wobjArg.Value : "wobj0", pathProc.ModuleName) as RsWorkObject;

              List<RsDataDeclaration> points = new List<RsDataDeclaration>();

              if (toPoint != null && toPoint.Enabled) points.Add(task.FindDataDeclarationFromModuleScope(toPoint.Value, pathProc.ModuleName));
              if (viaPoint != null && viaPoint.Enabled) points.Add(task.FindDataDeclarationFromModuleScope(viaPoint.Value, pathProc.ModuleName));
              if (cirPoint != null && cirPoint.Enabled) points.Add(task.FindDataDeclarationFromModuleScope(cirPoint.Value, pathProc.ModuleName));
              if (toJointPoint != null && toJointPoint.Enabled) points.Add(task.FindDataDeclarationFromModuleScope(toJointPoint.Value, pathProc.ModuleName));

              // Point names that don't resolve give null and are skipped. All remaining points are
              // checked with the same work object and tool, one after the other, because each
              // check sets and restores the task's external axes.
              var hits = new List<ReachabilityState>();
              foreach (var t in points.Where(t => t != null)) hits.Add(await CheckReach(task, t, wobj, tool));

              // Distinct collapses the results. For example, To Good and Via Good give one state,
              // Good, while Good and Bad give two, so the move is Bad. With no resolvable points
              // the count is zero, and the move is also Bad.
              var states = hits.Distinct();

              if (states.Count() == 1)
              {
                item.State = states.First();
              }
              else
              {
                item.State = ReachabilityState.Bad;
              }
            }
          }
          catch (Exception ex)
          {
            // A failing item is logged and marked Unknown. The setter clears NeedUpdate, so the
            // item is not retried until a change marks it again.
            ABB.Robotics.RobotStudio.Diagnostics.ApplicationLogger.LogException(ex);
            item.State = ReachabilityState.Unknown;
          }
        }
      }
      finally
      {
        // Runs even when a check throws, so the undo step, the cursor and the flag are restored.
        ABB.Robotics.RobotStudio.Project.UndoContext.EndUndoStep();
        System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
        IsUpdating = false;

      }
    }

    /// <summary>
    /// Starts as Bad, so only a passed check gives Good. Unknown comes only from a task with no
    /// mechanism.
    /// </summary>
    async Task<ReachabilityState> CheckReach(RsTask task, RsDataDeclaration robOrJointTarget, RsWorkObject wobj, RsToolData tool)
    {
      ReachabilityState state = ReachabilityState.Bad;

      Mechanism mech = task.Mechanism;

      if (mech == null)
        return ReachabilityState.Unknown;

      RsRobTarget rt = robOrJointTarget as RsRobTarget;
      RsJointTarget jointTarget = robOrJointTarget as RsJointTarget;

      if (rt != null)
      {
        // The robtarget's external axes are applied to the task for the reach test, and the
        // previous values are put back afterwards. If applying them fails, the target stays Bad.
        double[] oldExtValues = task.GetExternalAxisJointValues();

        if (task.SetExternalAxisJointValues(rt.GetExternalAxes(true).GetAxisValues(), false))
        {
          if (await mech.CanReachAsync(rt, wobj, tool))
            state = ReachabilityState.Good;
          task.SetExternalAxisJointValues(oldExtValues, false);
        }
      }
      else if (jointTarget != null)
      {
        // Only the values of the mechanism's active joints are compared with its limits.
        if (mech.InsideLimits(jointTarget.GetRobotAxes(true).GetAxisValues(mech.GetActiveJoints())))
        {
          state = ReachabilityState.Good;
        }
      }
      return state;
    }

    protected override void OnUndoRedo()
    {
      // While checks run, undo/redo notifications are kept from the base handling, because the
      // checks change the station inside their own undo step.
      if (!IsUpdating)
      {
        base.OnUndoRedo();
      }
    }
  }

  /// <summary>
  /// One list row. It holds the checked object, its last state and whether it needs a new check,
  /// and keeps the object's highlight in step with the state.
  /// </summary>
  class VmReachabilityItem : INotifyPropertyChanged
  {
    public VmReachabilityItem(ProjectObject obj)
    {
      Object = obj;
      NeedUpdate = true;
      // The ActiveToolChanged handler is removed by Detach when the tool drops the item.
      _task = obj.GetInternalParentOfType<RsTask>();
      if (_task != null)
      {
        // A change of active tool marks the item for a new check, because targets are checked with
        // the task's active tool.
        _task.ActiveToolChanged += task_ActiveToolChanged;
      }
    }

    RsTask _task;

    public void Detach()
    {
      if (_task != null) _task.ActiveToolChanged -= task_ActiveToolChanged;
    }

    public ProjectObject Object { get; private set; }
    public string Name => Object.ToString();
    ReachabilityState _state;

    /// <summary>
    /// Any assignment clears NeedUpdate, even when the state is unchanged. Only a real change
    /// raises StateImage and redraws the highlight.
    /// </summary>
    public ReachabilityState State
    {
      set
      {
        NeedUpdate = false;
        if (value == _state) return;
        _state = value;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(StateImage)));
        UpdateHighlight();

      }
    }

    /// <summary>
    /// Bad shows orange-red and Good light green. Any other state removes the highlight.
    /// </summary>
    void UpdateHighlight()
    {
      RsTarget target = Object as RsTarget;
      RsJointTarget jointTarget = Object as RsJointTarget;
      RsMoveInstruction mi = Object as RsMoveInstruction;

      if (target != null)
      {
        if (_state == ReachabilityState.Bad)
        {
          target.Highlight(Color.OrangeRed);
        }
        else if (_state == ReachabilityState.Good)
        {
          target.Highlight(Color.LightGreen);
        }
        else target.ResetHighlight();
      }
      else if (jointTarget != null)
      {
        if (_state == ReachabilityState.Bad)
        {
          jointTarget.Highlight(Color.OrangeRed);
        }
        else if (_state == ReachabilityState.Good)
        {
          jointTarget.Highlight(Color.LightGreen);
        }
        else jointTarget.ResetHighlight();
      }
      else if (mi != null)
      {
        if (_state == ReachabilityState.Bad)
        {
          mi.Highlight(Color.OrangeRed);
        }
        else if (_state == ReachabilityState.Good)
        {
          mi.Highlight(Color.LightGreen);
        }
        else mi.ResetHighlight();
      }
    }

    /// <summary>
    /// Unknown maps to the Unknown image, Bad to Blocked, and any other state to OK.
    /// </summary>
    public System.Windows.Media.ImageSource StateImage => ValleTia.GUISupport.TreeImageHelper.GetImage(_state == ReachabilityState.Unknown ? "Unknown" : (_state == ReachabilityState.Bad ? "Blocked" : "OK"));


    public event PropertyChangedEventHandler PropertyChanged;

    public bool NeedUpdate { get; private set; }

    private void task_ActiveToolChanged(object sender, ProjectObjectPropertyChangedEventArgs e)
    {
      NeedUpdate = true;
    }

    public void OnProjectObjectChange(ProjectObjectChangedEventArgs args)
    {

      // Changes made by the checks themselves are ignored, or every check would mark its own item
      // for yet another check.
      if (ReachabilityTool.IsUpdating) return;

      // A modification of the object itself only refreshes the shown name here.
      if (args.ChangeType == ProjectObjectChangeType.Modify && (args.ChangedObject == Object))
      {
        if (PropertyChanged != null)
          PropertyChanged.Invoke(this, new PropertyChangedEventArgs(nameof(Name)));
      }

      // An item already waiting for a check needs no further marking.
      if (NeedUpdate) return;

      if (CheckUpdate(args))
      {
        // State is set before NeedUpdate because the setter clears NeedUpdate. In the reverse
        // order the item would never be rechecked.
        State = ReachabilityState.Unknown;
        NeedUpdate = true;
      }
    }

    /// <summary>
    /// Only property changes count. A target depends on its robtarget, its work object, its parent
    /// task and the task's mechanism. A move instruction depends on the work object, tool, points
    /// and mechanism of its task. Joint targets react only to changes of themselves.
    /// </summary>
    private bool CheckUpdate(ProjectObjectChangedEventArgs args)
    {
      if (args.ChangeType != ProjectObjectChangeType.PropertyChanged) return false;
      if (args.ChangedObject == Object) return true;
      RsTarget target = Object as RsTarget;
      RsJointTarget jointTarget = Object as RsJointTarget;
      RsMoveInstruction mi = Object as RsMoveInstruction;

      if (target != null)
      {
        if (args.ChangedObject == target.RobTarget || args.ChangedObject == target.WorkObject || args.ChangedObject == target.Parent)
          return true;
        RsTask task = target.Parent as RsTask;
        if (args.ChangedObject is Mechanism && args.ChangedObject == task.Mechanism) return true;
      }
      else if (mi != null)
      {
        RsTask task = mi.Parent.Parent as RsTask;
        // Data is matched by name against the argument value, and only declarations directly under
        // the instruction's task are considered.
        if (args.ChangedObject is RsWorkObject && args.ChangedObject.Parent == task)
        {
          var arg = mi.GetWObjArgument();
          if (arg != null && arg.Value == args.ChangedObject.Name)
          {
            return true;
          }
        }
        if (args.ChangedObject is RsToolData && args.ChangedObject.Parent == task)
        {
          var arg = mi.GetToolArgument();
          if (arg != null && arg.Value == args.ChangedObject.Name)
          {
            return true;
          }
        }
        // ToPoint, ViaPoint, CirPoint and ToJointPos names are matched here.
        if (args.ChangedObject is RsRobTarget || args.ChangedObject is RsJointTarget)
        {
          if (args.ChangedObject.Parent == task)
          {
            var arg = mi.GetToPointArgument();
            if (arg != null && arg.Value == args.ChangedObject.Name)
            {
              return true;
            }
             arg = mi.GetViaPointArgument();
            if (arg != null && arg.Value == args.ChangedObject.Name)
            {
              return true;
            }
            arg = mi.GetCirPointArgument();
            if (arg != null && arg.Value == args.ChangedObject.Name)
            {
              return true;
            }
            arg = mi.GetToJointPosArgument();
            if (arg != null && arg.Value == args.ChangedObject.Name)
            {
              return true;
            }
          }
        }
        if (args.ChangedObject is Mechanism && args.ChangedObject == task.Mechanism) return true;

      }

      return false;
    }
  }
}

/*
 * Registers two mechanism jog commands with a host control and records, for each command ID, the
 * tool control type that ToolControlManager shows when that button runs. RegisterToolsFree
 * registers the IDs first, then RegisterToolControl stores each ID-to-type pair in a static
 * dictionary and attaches ExecuteCmdHandler, which looks the type up again by the sender's ID. The
 * many UpdateCommandUI handlers decide a button's Enabled state from the active station, task,
 * selection or controller state; the joint and linear jog handlers are attached here. Helpers such
 * as getMech and IsFrameOwnedByTool walk the Parent chain of project objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using ABB.Forms;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Environment;
using ABB.Robotics.RobotStudio.Stations;
using ABB.Robotics.RobotStudio.Stations.Forms;
using ABB.Robotics.RobotStudio.UI;
using ABB.Robotics.RobotStudio.UI.Forms;
using ValleTia.ObjectToolControls;
using ValleTia.ElementToolControls;
using ValleTia.Controller;
using ValleTia.ElementCommands;
using Microsoft.Licensing;
using RobotStudio.API.Internal;

namespace ValleTia.ElementToolControls
{
    /// <summary>
    /// Static command wiring and enable rules; the only state is the command-to-control map below,
    /// shared across all calls.
    /// </summary>
    public class Setup
    {
        /// <summary>
        /// NoInlining keeps the JIT from folding this method into its callers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RegisterTools(Control host)
        {
            object[] args = new object[] { host };
            // Forwards host, as the single element of an argument array, to
            // SLMRuntime.ExecuteMethod under a fixed identifier with a null instance argument.
            SLMRuntime.ExecuteMethod(null, "7FE65F64627A4E698676C59B5B759D9E", "", args, (Type[])null, (Type[])null);
        }

        public static void RegisterToolsFree(Control host)
        {
            // must call Register before other calls registering  particular tool controls
            ToolControlManager.RegisterToolCommand("ToolMechanismJointJog2", host);
            // Both IDs are registered before CommandBarButton.FromID looks them up below.
            ToolControlManager.RegisterToolCommand("ToolMechanismLinearJog2", host);

            // Each button gets its tool control type, which also hooks the execute handler, and
            // then its own enable rule.
            CommandBarButton cmd = CommandBarButton.FromID("ToolMechanismJointJog2");
            RegisterToolControl(cmd, typeof(MechanismJointJogTool));
            cmd.UpdateCommandUI += new UpdateCommandUIEventHandler(cmdMechanismJointJog_UpdateCommandUI);
            cmd = CommandBarButton.FromID("ToolMechanismLinearJog2");
            RegisterToolControl(cmd, typeof(MechanismLinearJogTool));
            cmd.UpdateCommandUI += new UpdateCommandUIEventHandler(cmdMechanismLinearJog_UpdateCommandUI);
        }

        /// <summary>
        /// Maps a command ID to the control type shown for it; static, so every registration in the
        /// process writes here and ExecuteCmdHandler reads it.
        /// </summary>
        private static Dictionary<string, Type> m_hashCommandToControlType = new Dictionary<string, Type>();
        private static void RegisterToolControl(CommandBarButton cmd, Type ctlType)
        {
            // A repeated ID is ignored: the first type is kept and ExecuteCmdHandler is not
            // attached twice, so one click shows the tool once.
            if (!m_hashCommandToControlType.ContainsKey(cmd.Id))
            {
                m_hashCommandToControlType.Add(cmd.Id, ctlType);
                cmd.ExecuteCommand += new ExecuteCommandEventHandler(ExecuteCmdHandler);
            }
        }

        private static void ExecuteCmdHandler(object sender, ExecuteCommandEventArgs e)
        {
            // Only buttons passed through RegisterToolControl have this handler, so their ID is a
            // key in the map.
            string cmdId = (sender as CommandBarButton).Id;
            ToolControlManager.ShowTool(m_hashCommandToControlType[cmdId], cmdId);
        }

        /// <summary>
        /// Enabled only when the active station has an active task with an active work object; a
        /// missing station or task returns with Enabled as the event args supplied it.
        /// </summary>
        private static void cmdCreateTarget_UpdateCommandUI(object sender, UpdateCommandUIEventArgs e)
        {
            Station station = Station.ActiveStation;
            if (station == null) return;
            RsTask task = station.ActiveTask;
            if (task == null) return;
            RsWorkObject workObject = task.ActiveWorkObject;
            e.Enabled = (workObject != null);
        }

        /// <summary>
        /// Same rule as creating a target: an active station, task and work object are all
        /// required.
        /// </summary>
        private static void cmdCreatePathFromCurve_UpdateCommandUI(object sender, UpdateCommandUIEventArgs e)
        {
            Station station = Station.ActiveStation;
            if (station == null) return;
            RsTask task = station.ActiveTask;
            if (task == null) return;
            RsWorkObject workObject = task.ActiveWorkObject;
            e.Enabled = (workObject != null);
        }

        /// <summary>
        /// Enables for a single path procedure that passes the path check, or for several
        /// consecutive instructions of one path.
        /// </summary>
        private static void cmdExternalAxisTool_UpdateCommandUI(object sender, UpdateCommandUIEventArgs e)
        {
            if (Station.ActiveStation == null)
            {
                return;
            }
            ProjectSelection sel = Selection.SelectedObjects;
            // A single selected path procedure is judged by cmdExternalAxisTool_UpdateCheckPath
            // alone.
            if (sel.SingleSelectedObject is RsPathProcedure)
            {
                // single selection a path procedure
                RsPathProcedure path = Selection.SelectedObjects.SingleSelectedObject as RsPathProcedure;
                e.Enabled = cmdExternalAxisTool_UpdateCheckPath(path);
            }
            else
            {
            // select several consecutive move instructions in a path
                if (sel.Count > 1 && sel.All<object>(o => o is RsInstruction) && sel.Cast<RsInstruction>().All<RsInstruction>(i => i.Parent == sel.Cast<RsInstruction>().First<RsInstruction>().Parent))
                {
                    // if more than 1 move instructions, only enable command if they are consecutive
                    if (sel.Count<object>(o => o is RsMoveInstruction) > 1)
                    {
                        // The set gives quick Contains checks in the walk below; all selected
                        // instructions share one parent, checked above, so the first one's parent
                        // is taken as the path.
                        var selectedInstructions = new HashSet<RsInstruction>(sel.Cast<RsInstruction>());
                        RsPathProcedure path = (RsPathProcedure)selectedInstructions.First().Parent;
                        // Skips path instructions up to the first selected one, then counts the
                        // unbroken run of selected ones. Path A B C D with {B, C} gives a run of
                        // 2, equal to the set size, so the path is checked; {B, D} gives a run of
                        // 1, so Enabled is left unset.
                        if ((path.Instructions.SkipWhile(i => !selectedInstructions.Contains(i)).TakeWhile(i => selectedInstructions.Contains(i)).Count()) == selectedInstructions.Count)
                        {
                            e.Enabled = cmdExternalAxisTool_UpdateCheckPath(path);
                        }
                        // Returns after two or more move instructions whether or not they were
                        // consecutive, so the false below is reached only when the outer checks
                        // fail or at most one move instruction is selected.
                        return;
                    }
                }
                e.Enabled = false;
            }
        }

        /// <summary>
        /// True only when the path's grandparent is an IRC5 controller with more than one
        /// mechanical unit, the path holds more than one move instruction, and at least one unit's
        /// mechanism is an external axis.
        /// </summary>
        private static bool cmdExternalAxisTool_UpdateCheckPath(RsPathProcedure path)
        {
            RsIrc5Controller ctrl = path.Parent.Parent as RsIrc5Controller;
            if (ctrl != null && path != null && path.Instructions.Count > 0 && ctrl.MechanicalUnits.Count > 1)
            {
                if (path.Instructions.Count<RsInstruction>(o => o is RsMoveInstruction) > 1)
                {
                    foreach (RsMechanicalUnit unit in ctrl.MechanicalUnits)
                    {
                        if (unit.Mechanism != null && unit.Mechanism.MechanismType == MechanismType.ExternalAxis) return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Enabled exactly when one path procedure is the single selection.
        /// </summary>
        private static void cmdModifyPath_UpdateCommandUI(object sender, UpdateCommandUIEventArgs e)
        {
            e.Enabled = Selection.SelectedObjects.SingleSelectedObject is RsPathProcedure;
        }

        /// <summary>
        /// Creating a work object needs only an active task, not an active work object.
        /// </summary>
        private static void cmdCreateWorkobject_UpdateCommandUI(object sender, UpdateCommandUIEventArgs e)
        {
            Station station = Station.ActiveStation;
            if (station == null) return;
            RsTask task = station.ActiveTask;
            e.Enabled = (task != null);
        }

        private static void cmdCreateToolData_UpdateCommandUI(object sender, UpdateCommandUIEventArgs e)
        {
            Station station = Station.ActiveStation;
            if (station == null) return;
            RsTask task = station.ActiveTask;
            e.Enabled = (task != null);
        }

        /// <summary>
        /// Needs an active path procedure in the active task to insert into.
        /// </summary>
        private static void cmdCreateActionInstruction_UpdateCommandUI(object sender, UpdateCommandUIEventArgs e)
        {
            Station station = Station.ActiveStation;
            if (station == null) return;
            RsTask task = station.ActiveTask;
            if (task == null) return;
            e.Enabled = (task.ActivePathProcedure != null);
        }

        /// <summary>
        /// Enabled for a single path procedure or instruction; any other selection leaves Enabled
        /// unchanged.
        /// </summary>
        private static void cmdCreateActionInstructionContextMenuCommand_UpdateCommandUI(object sender, UpdateCommandUIEventArgs e)
        {
            if (Station.ActiveStation == null) return;
            object theSingleSelectedObject = Selection.SelectedObjects.SingleSelectedObject;
            if (theSingleSelectedObject != null && (theSingleSelectedObject is RsPathProcedure || theSingleSelectedObject is RsInstruction))
            {
                e.Enabled = true;
            }
        }

        /// <summary>
        /// Same rule as the action instruction command: the active task needs an active path
        /// procedure.
        /// </summary>
        private static void cmdCreateMoveInstruction_UpdateCommandUI(object sender, UpdateCommandUIEventArgs e)
        {
            Station station = Station.ActiveStation;
            if (station == null) return;
            RsTask task = station.ActiveTask;
            if (task == null) return;
            e.Enabled = (task.ActivePathProcedure != null);
        }

        /// <summary>
        /// Same selection rule as the action instruction context menu command.
        /// </summary>
        private static void cmdCreateMoveInstructionContextMenuCommand_UpdateCommandUI(object sender, UpdateCommandUIEventArgs e)
        {
            if (Station.ActiveStation == null) return;
            object theSingleSelectedObject = Selection.SelectedObjects.SingleSelectedObject;
            if (theSingleSelectedObject != null && (theSingleSelectedObject is RsPathProcedure || theSingleSelectedObject is RsInstruction))
            {
                e.Enabled = true;
            }
        }

        /// <summary>
        /// Besides work objects, the special work-object object frame node also enables editing.
        /// </summary>
        private static void cmdEditWorkObject_UpdateCommandUI(object sender, UpdateCommandUIEventArgs e)
        {
            if (Station.ActiveStation != null)
            {
                object sel = Selection.SelectedObjects.SingleSelectedObject;
                if (sel is RsWorkObject || sel is ValleTia.SpecialNodes.SpecialNodeWobjObjectFrame)
                {
                    e.Enabled = true;
                }
            }
        }

        private static void cmdEditToolData_UpdateCommandUI(object sender, UpdateCommandUIEventArgs e)
        {
            if (Station.ActiveStation != null)
            {
                object sel = Selection.SelectedObjects.SingleSelectedObject;
                e.Enabled = (sel is RsToolData);
            }
        }

        private static void cmdEditJointTarget_UpdateCommandUI(object sender, UpdateCommandUIEventArgs e)
        {
            if (Station.ActiveStation != null)
            {
                object sel = Selection.SelectedObjects.SingleSelectedObject;
                e.Enabled = (sel is RsJointTarget);
            }
        }

        /// <summary>
        /// Enabled only when every selected object is an instruction, all share one task, and they
        /// are either all move instructions or all other instructions. Two MoveL plus one action
        /// instruction gives cntMov 2 and cntAct 1, neither equal to 3, so Enabled stays unset.
        /// </summary>
        private static void cmdEditInstruction_UpdateCommandUI(object sender, UpdateCommandUIEventArgs e)
        {
            if (Station.ActiveStation == null) return;
            int cntSel = Selection.SelectedObjects.Count;
            if (cntSel == 0) return;
            int cntAct = 0;
            int cntMov = 0;
            RsTask task = null;
            foreach (object obj in Selection.SelectedObjects)
            {
                RsInstruction rsInst = obj as RsInstruction;
                if (rsInst == null) return;

                // The task is taken as the instruction's grandparent, cast directly to RsTask.
                RsTask parentTask = (RsTask)rsInst.Parent.Parent;
                if (task == null) task = parentTask;
                else if (parentTask != task) return;

                if (rsInst is RsMoveInstruction) cntMov++;
                else cntAct++;
            }

            if (cntMov == cntSel || cntAct == cntSel)
            {
                e.Enabled = true;
            }
        }

        /// <summary>
        /// Every selected object must be a target or a frame not under a tool mechanism; the first
        /// object that is neither sets false and stops. An empty selection leaves Enabled
        /// unchanged.
        /// </summary>
        private static void cmdTargetNormalToSurface_UpdateCommandUI(object sender, UpdateCommandUIEventArgs e)
        {
            if (Project.ActiveProject != null)
            {
                foreach (object obj in Selection.SelectedObjects)
                {
                    if (obj is RsTarget || (obj is Frame && !IsFrameOwnedByTool(obj as Frame)))
                    {
                        e.Enabled = true;
                    }
                    else
                    {
                        e.Enabled = false;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Walks ancestors from the frame's parent upward, returning true at the first Mechanism of
        /// type Tool and false once a null parent ends the chain.
        /// </summary>
        private static bool IsFrameOwnedByTool(Frame frame)
        {
            ProjectObject cur = frame.Parent;
            while (cur != null)
            {
                if ((cur is Mechanism) && ((cur as Mechanism).MechanismType == MechanismType.Tool))
                {
                    return true;
                }
                cur = cur.Parent;
            }

            return false;
        }

        /// <summary>
        /// Enabled when a controller is selected and it is not in system failure.
        /// </summary>
        private static void cmdModifyTaskFrames_UpdateCommandUI(object sender, UpdateCommandUIEventArgs e)
        {
            RsIrc5Controller ctrl = VcUtils.GetSelectedController();
            if (ctrl != null && !VcUtils.IsControllerInSysFail(ctrl))
            {
                e.Enabled = true;
            }
        }

        /// <summary>
        /// Enabled when any mechanical unit has a type other than None or Robot; a robot-only
        /// controller leaves Enabled unchanged.
        /// </summary>
        private static void cmdActivateMechUnits_UpdateCommandUI(object sender, UpdateCommandUIEventArgs e)
        {
            RsIrc5Controller ctrl = VcUtils.GetSelectedController();
            if(ctrl == null)
            {
                return;
            }
            foreach (RsMechanicalUnit cur in ctrl.MechanicalUnits)
            {
                if (cur.MechanicalUnitType != MechanicalUnitType.None && cur.MechanicalUnitType != MechanicalUnitType.Robot)
                {
                    e.Enabled = true;
                    return;
                }
            }
        }

        /// <summary>
        /// Enabled for one target, path procedure, move instruction or joint target, or for several
        /// objects that all share one of these exact types.
        /// </summary>
        private static void cmdEditExternalAxis_UpdateCommandUI(object sender, UpdateCommandUIEventArgs e)
        {
            if (Station.ActiveStation == null)
            {
                return;
            }

            object selectedObject = Selection.SelectedObjects.SingleSelectedObject;

            if (selectedObject is RsTarget
                || selectedObject is RsPathProcedure
                || selectedObject is RsMoveInstruction
                || selectedObject is RsJointTarget)
            {
                e.Enabled = true;
            }
            else if (Selection.SelectedObjects.Count > 1)
            {
                // Set false first so every early return below leaves the command disabled.
                e.Enabled = false;
                // The second object's exact runtime type is compared with ==, so subclasses do not
                // match, unlike the is checks above. Two RsTarget objects enable; a target with a
                // joint target returns disabled.
                Type secondObjectType = ((object[])Selection.SelectedObjects.ToArray())[1].GetType();
                if (secondObjectType == typeof(RsTarget)
                    || secondObjectType == typeof(RsPathProcedure)
                    || secondObjectType == typeof(RsMoveInstruction)
                    || secondObjectType == typeof(RsJointTarget))
                {
                    foreach (object obj in Selection.SelectedObjects)
                    {
                        if (obj.GetType() != secondObjectType)
                            return;
                    }
                    e.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Needs a non-empty selection made only of path procedures.
        /// </summary>
        private static void cmdPathToolsMultiSelect_UpdateCommandUI(object sender, UpdateCommandUIEventArgs e)
        {
            if (Station.ActiveStation == null)
            {
                return;
            }
            if (Selection.SelectedObjects.Count == 0)
            {
                return;
            }
            foreach (object o in Selection.SelectedObjects)
            {
                if (!(o is RsPathProcedure)) return;
            }
            e.Enabled = true;
        }
        /// <summary>
        /// Enabled exactly when one path procedure is the single selection.
        /// </summary>
        private static void cmdPathToolsSingleSelect_UpdateCommandUI(object sender, UpdateCommandUIEventArgs e)
        {
            if (Station.ActiveStation == null)
            {
                return;
            }
            object o = Selection.SelectedObjects.SingleSelectedObject;
            e.Enabled = (o is RsPathProcedure);
        }

        /// <summary>
        /// Returns the object itself if it is a Mechanism and the task's mechanism if it is a task;
        /// otherwise recurses on the parent. Non-project objects and a chain that ends in a null
        /// parent give null.
        /// </summary>
        internal static Mechanism getMech(object o)
        {
            ProjectObject po = o as ProjectObject;
            if (po == null) return null;
            if (po is Mechanism) return po as Mechanism;
            else if (po is RsTask)
            {
                RsTask tsk = po as RsTask;
                if (tsk == null)
                    return null;
                else
                    return tsk.Mechanism;
            }
            else
                return getMech(po.Parent);
        }

        /// <summary>
        /// Enabled when the single selected object is, or sits under, a mechanism or a task.
        /// </summary>
        private static void cmdMechanismJointJog_UpdateCommandUI(object sender, UpdateCommandUIEventArgs e)
        {
            if (Project.ActiveProject == null) return;
            e.Enabled = (getMech(Selection.SelectedObjects.SingleSelectedObject) != null);
        }

        /// <summary>
        /// Linear jog needs a robot mechanism with a task whose parent is an IRC5 controller in the
        /// RapidRunning state; otherwise Enabled is left unchanged.
        /// </summary>
        private static void cmdMechanismLinearJog_UpdateCommandUI(object sender, UpdateCommandUIEventArgs e)
        {
            if (Project.ActiveProject == null) return;
            Mechanism mech = getMech(Selection.SelectedObjects.SingleSelectedObject);
            if (mech == null || mech.MechanismType != MechanismType.Robot || mech.Task == null)
            {
                return;
            }
            RsIrc5Controller ctrl = mech.Task.Parent as RsIrc5Controller;
            if (ctrl == null || ctrl.SystemState != SystemState.RapidRunning)
            {
                return;
            }
            e.Enabled = true;
        }

        /// <summary>
        /// Enabled when the active task belongs to an IRC5 controller or has a mechanism.
        /// </summary>
        private static void cmdCreateJointTarget_UpdateCommandUI(object sender, UpdateCommandUIEventArgs e)
        {
            Station station = Station.ActiveStation;
            if (station == null) return;
            RsTask task = station.ActiveTask;
            if (task == null) return;
            e.Enabled = (task.Parent is RsIrc5Controller || task.Mechanism != null);
        }

        /// <summary>
        /// Works for a single target or a move instruction that has a to-point argument. The task
        /// is the target's parent or the instruction's grandparent, and its controller must be an
        /// IRC5 in RapidRunning; any other selection gives a null task and returns.
        /// </summary>
        private static void cmdConfigurations_UpdateCommandUI(object sender, UpdateCommandUIEventArgs e)
        {
            if (Project.ActiveProject == null) { return; }
            object obj = Selection.SelectedObjects.SingleSelectedObject;
            RsMoveInstruction mv = obj as RsMoveInstruction;
            if (mv != null && mv.GetToPointArgument() == null) { return; }
            RsTarget trg = obj as RsTarget;
            RsTask task = (trg != null) ? trg.Parent as RsTask : ((mv != null) ? (mv.Parent.Parent as RsTask) : null);
            RsIrc5Controller ctrl = (task != null) ? (task.Parent as RsIrc5Controller) : null;
            if (ctrl == null || ctrl.SystemState != SystemState.RapidRunning) { return; }
            e.Enabled = true;
        }

        /// <summary>
        /// Same rule as creating a move instruction: an active path procedure is required.
        /// </summary>
        private static void cmdCreateMoveInstructionDispatch_UpdateCommandUI(object sender, UpdateCommandUIEventArgs e)
        {
            Station station = Station.ActiveStation;
            if (station == null) return;
            RsTask task = station.ActiveTask;
            if (task == null) return;
            e.Enabled = (task.ActivePathProcedure != null);
        }

        /// <summary>
        /// Runs the cartesian or joint target move command according to the active template's point
        /// type; any other point type does nothing.
        /// </summary>
        private static void cmdCreateMoveInstructionDispatch_ExecuteCommand(object sender, ExecuteCommandEventArgs e)
        {
            RsPointType pointType = ProcessTemplateServices.GetMoveInstructionPointTypeForActiveTemplate();
            if (pointType == RsPointType.CartTarget)
            {
                CommandBarButton cmd = CommandBarButton.FromID("CreateMoveInstruction");
                cmd.Execute();
            }
            else if (pointType == RsPointType.JointTarget)
            {
                CommandBarButton cmd = CommandBarButton.FromID("CreateMoveInstructionJointTarget");
                cmd.Execute();
            }
        }

        /// <summary>
        /// Shares the enable rule of the context menu move instruction command.
        /// </summary>
        private static void cmdCreateMoveInstructionContextMenuDispatch_UpdateCommandUI(object sender, UpdateCommandUIEventArgs e)
        {
            cmdCreateMoveInstructionContextMenuCommand_UpdateCommandUI(sender, e);
        }

        /// <summary>
        /// Cartesian targets route to the context menu command, while joint targets use the same
        /// joint target command as the toolbar dispatch.
        /// </summary>
        private static void cmdCreateMoveInstructionContextMenuDispatch_ExecuteCommand(object sender, ExecuteCommandEventArgs e)
        {
            RsPointType pointType = ProcessTemplateServices.GetMoveInstructionPointTypeForActiveTemplate();
            if (pointType == RsPointType.CartTarget)
            {
                CommandBarButton cmd = CommandBarButton.FromID("CreateMoveInstructionContextMenuCommand");
                cmd.Execute();
            }
            else if (pointType == RsPointType.JointTarget)
            {
                CommandBarButton cmd = CommandBarButton.FromID("CreateMoveInstructionJointTarget");
                cmd.Execute();
            }
        }

        /// <summary>
        /// Enabled when every selected object is a target; the loop does not run on an empty
        /// selection, so that also enables.
        /// </summary>
        private static void cmdAlignTargetsByTarget_UpdateCommandUI(object sender, UpdateCommandUIEventArgs e)
        {
            if (Project.ActiveProject == null) return;
            foreach (object obj in Selection.SelectedObjects)
            {
                if (!(obj is RsTarget))
                    return;
            }
            e.Enabled = true;
        }

        /// <summary>
        /// Disabled when there is no station or while a simulation is running or paused, by
        /// returning before Enabled is set.
        /// </summary>
        private static void cmdReachability_UpdateCommandUI(object sender, UpdateCommandUIEventArgs e)
        {
            if (Station.ActiveStation == null)
            {
                return;
            }

            if (Simulator.State == SimulationState.Running || Simulator.State == SimulationState.Paused)
            {
                return;
            }

            // Any() is needed because All() is true for an empty selection. Each object must be a
            // project object inside an IRC5 controller in RapidRunning and be one of the five
            // listed kinds.
            e.Enabled = Selection.SelectedObjects.Any() &&
                        Selection.SelectedObjects.All(o =>
                        {
                            ProjectObject selectedProjectObject = o as ProjectObject;
                            if (selectedProjectObject == null)
                            {
                                return false;
                            }

                            RsIrc5Controller controller = selectedProjectObject.GetInternalParentOfType<RsIrc5Controller>();
                            if (controller == null || controller.SystemState != SystemState.RapidRunning)
                            {
                                return false;
                            }

                            return selectedProjectObject is RsPathProcedure ||
                                selectedProjectObject is RsWorkObject ||
                                selectedProjectObject is RsTarget ||
                                selectedProjectObject is RsJointTarget ||
                                selectedProjectObject is RsMoveInstruction;
                        });
        }

        /// <summary>
        /// Needs an active project and at least one selected object.
        /// </summary>
        private static void cmdRenameTargets_UpdateCommandUI(object sender, UpdateCommandUIEventArgs e)
        {
            if (Project.ActiveProject == null || Selection.SelectedObjects.Count == 0)
            {
                return;
            }

            object singleSelectedObject = Selection.SelectedObjects.SingleSelectedObject;
            // A non-null single selection enables only for a path procedure; otherwise
            // RenameTargetsHelper.ValidateMultiSelection decides whether the selection qualifies.
            if (singleSelectedObject != null)
            {
                e.Enabled = singleSelectedObject is RsPathProcedure;
                return;
            }

            if (!RenameTargetsHelper.ValidateMultiSelection())
            {
                return;
            }

            e.Enabled = true;
        }
    }
}

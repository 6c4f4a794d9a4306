using System;
using System.Linq;
using ABB.Robotics.RobotStudio.Stations;
using ValleTia.StationLogic;

namespace ValleTia.ElementCommands
{
    /// <summary>
    /// Creates paths, targets and move instructions in a task.
    /// </summary>
    public static class ElementCommandServices
    {
        /// <summary>
        /// A new, empty path procedure in the task, named "Path_" and the first number in steps of ten
        /// that no path or data of the task uses.
        /// </summary>
        public static RsPathProcedure CreatePath(RsTask task)
        {
            int number = 10;
            while (ValidateWorkObject.IsNamed(task.PathProcedures, "Path_" + number) || ValidateWorkObject.IsDeclared(task, "Path_" + number))
            {
                number += 10;
            }
            RsPathProcedure path = new RsPathProcedure("Path_" + number);
            task.PathProcedures.Add(path);
            return path;
        }

        /// <summary>
        /// Declares the robtarget (its frame relative to the work object) under the name in the work
        /// object's task, and adds a target for it in the work object.
        /// </summary>
        public static RsTarget CreateTarget(RsWorkObject workObject, RsRobTarget robTarget, string name)
        {
            RsTask task = TaskOf(workObject);
            robTarget.Name = name;
            task.DataDeclarations.Add(robTarget);
            RsTarget target = new RsTarget(workObject, robTarget);
            task.Targets.Add(target);
            return target;
        }

        /// <summary>
        /// A move of the motion type to the target with the tool and work object, from the active
        /// process template of the work object's task.
        /// </summary>
        public static RsMoveInstruction CreateMoveInstruction(RsWorkObject workObject, RsTarget toPoint, RsToolData tool, MotionType motionType)
        {
            return NewMoveInstruction(workObject, tool, motionType, "ToPoint", toPoint);
        }

        /// <summary>
        /// A circular move through the circle point to the target, otherwise as CreateMoveInstruction.
        /// </summary>
        public static RsMoveInstruction CreateCircularMoveInstruction(RsWorkObject workObject, RsTarget cirPoint, RsTarget toPoint, RsToolData tool)
        {
            return NewMoveInstruction(workObject, tool, MotionType.Circular, "CirPoint", cirPoint, "ToPoint", toPoint);
        }

        /// <summary>
        /// The task's current external axis values (m, rad): the joint values of the units of the
        /// task's controller that are driven by the task, each on its logical axis (7 is eax_a);
        /// the rest unused (9E9).
        /// </summary>
        public static ExternalAxisValues GetExternalAxisValues(RsTask task, RsWorkObject workObject)
        {
            double[] values = Enumerable.Repeat(9E9, 6).ToArray();
            foreach (RsMechanicalUnit unit in RsIrc5Controller.FindMechanicalUnitsByTask(task))
            {
                int[] logicalAxes = unit.GetLogicalAxis();
                double[] jointValues = unit.Mechanism.GetJointValues();
                for (int i = 0; i < logicalAxes.Length && i < jointValues.Length; i++)
                {
                    if (logicalAxes[i] >= 7 && logicalAxes[i] <= 12) values[logicalAxes[i] - 7] = jointValues[i];
                }
            }
            return new ExternalAxisValues { Eax_a = values[0], Eax_b = values[1], Eax_c = values[2], Eax_d = values[3], Eax_e = values[4], Eax_f = values[5] };
        }

        private static RsTask TaskOf(RsWorkObject workObject)
        {
            return workObject.Parent as RsTask ?? Station.ActiveStation.ActiveTask;
        }

        /// <summary>
        /// A template whose active motion is a joint move has no linear or circular move to give; a
        /// task without an active template gives the plain moves.
        /// </summary>
        private static RsMoveInstruction NewMoveInstruction(RsWorkObject workObject, RsToolData tool, MotionType motionType, params object[] points)
        {
            RsProcessTemplate template = TaskOf(workObject).ActiveProcessDefinition?.ActiveProcessTemplate;
            if (template != null && template.ActiveMotionType == MotionType.Joint && motionType != MotionType.Joint)
            {
                throw new InvalidOperationException("The active process template " + template.Name + " has no " + motionType + " move.");
            }
            string name = motionType == MotionType.Linear ? "MoveL" : motionType == MotionType.Circular ? "MoveC" : "MoveJ";
            RsMoveInstruction instruction = new RsMoveInstruction { Name = name, MotionType = motionType };
            for (int i = 0; i < points.Length; i += 2)
            {
                instruction.InstructionArguments.Add(new RsInstructionArgument((string)points[i], ((RsTarget)points[i + 1]).Name));
            }
            instruction.InstructionArguments.Add(new RsInstructionArgument("Tool", tool?.Name));
            instruction.InstructionArguments.Add(new RsInstructionArgument("WObj", workObject.Name));
            return instruction;
        }
    }
}

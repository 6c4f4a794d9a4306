using System;
using System.Linq;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Stations;

namespace ValleTia.ElementCommands
{
    /// <summary>
    /// Creates paths, targets and move instructions in a task.
    /// </summary>
    public static class ElementCommandServices
    {
        private const string PathPrefix = "Path_";
        private const int Step = 10;

        /// <summary>
        /// A new, empty path procedure in the task, named "Path_" and the first number in steps of ten
        /// that no path or data of the task uses.
        /// </summary>
        public static RsPathProcedure CreatePath(RsTask task)
        {
            int number = Step;
            while (task.PathProcedures.Contains(PathPrefix + number) || task.DataDeclarations.Contains(PathPrefix + number))
            {
                number += Step;
            }
            RsPathProcedure path = new RsPathProcedure(PathPrefix + number);
            task.PathProcedures.Add(path);
            return path;
        }

        /// <summary>
        /// Declares the robtarget under the name in the work object's task and adds a target for it in
        /// the work object. The robtarget's frame is relative to the work object.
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
        /// A move of the motion type to the target, with the tool and work object, from the active
        /// process template of the work object's task.
        /// </summary>
        public static RsMoveInstruction CreateMoveInstruction(RsWorkObject workObject, RsTarget toPoint, RsToolData tool, MotionType motionType)
        {
            RsMoveInstruction instruction = NewMoveInstruction(TaskOf(workObject), motionType);
            instruction.InstructionArguments.Add(new RsInstructionArgument("ToPoint", toPoint.Name));
            AddToolAndWorkObject(instruction, tool, workObject);
            return instruction;
        }

        /// <summary>
        /// A circular move through the circle point to the target, with the tool and work object, from
        /// the active process template of the work object's task.
        /// </summary>
        public static RsMoveInstruction CreateCircularMoveInstruction(RsWorkObject workObject, RsTarget cirPoint, RsTarget toPoint, RsToolData tool)
        {
            RsMoveInstruction instruction = NewMoveInstruction(TaskOf(workObject), MotionType.Circular);
            instruction.InstructionArguments.Add(new RsInstructionArgument("CirPoint", cirPoint.Name));
            instruction.InstructionArguments.Add(new RsInstructionArgument("ToPoint", toPoint.Name));
            AddToolAndWorkObject(instruction, tool, workObject);
            return instruction;
        }

        /// <summary>
        /// The task's current external axis values: the joint values of the external axis mechanisms
        /// the task drives, in the controller's order, from eax_a on; the rest unused (9E9).
        /// </summary>
        public static ExternalAxisValues GetExternalAxisValues(RsTask task, RsWorkObject workObject)
        {
            double[] values = Enumerable.Repeat(9E9, 6).ToArray();
            int index = 0;
            RsIrc5Controller controller = task?.Parent as RsIrc5Controller;
            if (controller != null)
            {
                foreach (RsMechanicalUnit unit in controller.MechanicalUnits)
                {
                    Mechanism mechanism = unit.Mechanism;
                    if (mechanism == null || mechanism.MechanismType != MechanismType.ExternalAxis || mechanism.Task != task)
                    {
                        continue;
                    }
                    foreach (double value in mechanism.GetJointValues())
                    {
                        if (index < values.Length) values[index++] = value;
                    }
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
        private static RsMoveInstruction NewMoveInstruction(RsTask task, MotionType motionType)
        {
            RsProcessTemplate template = task?.ActiveProcessDefinition?.ActiveProcessTemplate;
            if (template != null && template.ActiveMotionType == MotionType.Joint && motionType != MotionType.Joint)
            {
                throw new InvalidOperationException("The active process template " + template.Name + " has no " + motionType + " move.");
            }
            string name = motionType == MotionType.Linear ? "MoveL" : motionType == MotionType.Circular ? "MoveC" : "MoveJ";
            return new RsMoveInstruction { Name = name, MotionType = motionType };
        }

        private static void AddToolAndWorkObject(RsMoveInstruction instruction, RsToolData tool, RsWorkObject workObject)
        {
            instruction.InstructionArguments.Add(new RsInstructionArgument("Tool", tool?.Name));
            instruction.InstructionArguments.Add(new RsInstructionArgument("WObj", workObject.Name));
        }
    }
}

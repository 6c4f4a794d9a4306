/*
 * Moves, rotates and reorients the targets of a RobotStudio path procedure. PathHelper.ChangePath
 * walks the move instructions and hands each rob target it references to a ChangeTarget callback
 * such as RotateTarget or TranslateTarget, once per helper instance, together with the world
 * matrix of its work object. Joint moves become a virtual rob target through forward kinematics;
 * that target is changed and then solved back through inverse kinematics into a joint target of
 * the same name. PathInterpolationHelper gathers the targets of a whole path, or of a named range,
 * into TargetInfo records. It keeps the first and last orientations and blends the ones between
 * them, spaced by index or by path length, and can restore one locked axis afterwards. Replacing a
 * joint target needs a started virtual controller, which IsVCRunning checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ABB.Robotics.Math;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Stations;
using ValleTia.GUISupport;
using ValleTia.StationLogic;

namespace ValleTia.ElementToolControls
{
	public class PathHelper
	{
		/// <summary>
		/// Common shape of RotateTarget and TranslateTarget, so ChangePath can apply either one.
		/// The callback receives the rob target, the world matrix of its work object, an untyped
		/// parameter holding the transform, and the station targets linked to the rob target. For a
		/// joint move, ChangePath passes null for that last argument.
		/// </summary>
		public delegate void ChangeTarget(RsRobTarget robTarget, Matrix4 wobjMatrix, object obj, RsTarget[] targets);

		public static Axis ApproachVectorAxis
		{
			get
			{
				// The stored option is reduced modulo 3, so 3 selects X again and 4 selects Y. A
				// negative value gives a negative remainder in C#, for example -1 % 3 = -1, and
				// falls through to Z.
				switch ((int)Options.GetValue("RobotStudio", "Mechanism.ApproachVector") % 3)
				{
					case 0:
						return Axis.X;
					case 1:
						return Axis.Y;
					default:
						return Axis.Z;
				}
			}
		}

		/// <summary>
		/// Holds every declaration this instance has already changed, so a target shared by several
		/// instructions is moved only once. Nothing in this class clears it, so a second ChangePath
		/// call on the same instance skips targets the first call already handled.
		/// </summary>
		private Dictionary<RsDataDeclaration, object> m_duplicateTargets;

		public PathHelper()
		{
			m_duplicateTargets = new Dictionary<RsDataDeclaration, object>();
		}

		public static RsRobTarget CreateVirtualJointTarget(RsTask task, RsJointTarget jointTarget, string newName)
		{
			if (jointTarget == null || task == null)
			{
				throw new ArgumentNullException("CreateVirtualJointTarget");
			}
			// Active joint numbers are 1-based indexes into the six robot axes. For example,
			// active joints {1,2,3,4,6} take axes[0..3] and axes[5].
			int[] activeJoints = task.Mechanism.GetActiveJoints();
			double[] jointValues = new double[activeJoints.Length];
			double[] axisValues = jointTarget.GetRobotAxes(true).GetAxisValues();
			// A multi-axis robot gets its joint values straight from the joint target. Other
			// mechanisms have theirs picked from the robot axes through the active-joint list.
			if (task.Mechanism.MultiAxisRobot)
			{
				jointValues = jointTarget.GetJointValues(task.Mechanism, false);
			}
			else
			{
				for (int i = 0; i < activeJoints.Length; i++)
				{
					jointValues[i] = axisValues[activeJoints[i] - 1];
				}
			}
			ForwardKinematicsResult r;
			Matrix4 globalMatrix = task.Mechanism.CalculateForwardKinematics(jointValues, out r);
			if (r != ForwardKinematicsResult.Success)
			{
				throw new CommonException("Error JointTarget", jointTarget.Name);
			}
			// The forward-kinematics result is placed in the world by the base frame of the
			// controller's mechanical unit for this mechanism. When no such unit is found, the
			// mechanism's own transform is used instead. The new rob target is not added to the
			// task.
			RsMechanicalUnit rsMechanicalUnit = (task.Parent as RsIrc5Controller).MechanicalUnits.FirstOrDefault((RsMechanicalUnit mu) => mu.Mechanism == task.Mechanism);
			return new RsRobTarget
			{
				Frame = 
				{
					Matrix = ((rsMechanicalUnit != null) ? rsMechanicalUnit.BaseFrame.Matrix : task.Mechanism.Transform.Matrix) * globalMatrix
				},
				Name = newName
			};
		}

		internal static void RotateTarget(RsRobTarget robTarget, Matrix4 wobjMatrix, object obj, RsTarget[] targets)
		{
			PathRotationInfo rotationInfo = (PathRotationInfo)obj;
			// The rotation is done in world coordinates and the result is mapped back through the
			// inverse work-object matrix. This way the stored frame stays relative to its work
			// object.
			Matrix4 globalMatrix = wobjMatrix * robTarget.Frame.Matrix;
			globalMatrix.Rotate(rotationInfo.RotationPoint, rotationInfo.AxisVector, rotationInfo.RotationAngle);
			robTarget.Frame.Matrix = wobjMatrix.Inverse() * globalMatrix;
			if (targets == null)
			{
				return;
			}
			// The station targets linked to the rob target get the same rotation on their
			// reference frames, so they follow the changed data.
			foreach (RsTarget rsTarget in targets)
			{
				Matrix4 referenceMatrix = rsTarget.ReferenceFrame.GlobalMatrix;
				referenceMatrix.Rotate(rotationInfo.RotationPoint, rotationInfo.AxisVector, rotationInfo.RotationAngle);
				rsTarget.ReferenceFrame.GlobalMatrix = referenceMatrix;
			}
		}

		public static RsJointTarget CreateJointTargetFromRobTarget(RsRobTarget robTarget, RsTask task, string newName, RsWorkObject wobj, RsToolData tool)
		{
			if (robTarget == null || task == null || wobj == null || tool == null)
			{
				throw new ArgumentNullException("CreateJointTargetFromRobTarget");
			}
			// The caller's rob target is renamed to a unique name and added to the task only for
			// the inverse-kinematics solve. It is taken out again on both the failure path and the
			// success path.
			robTarget.Name = NamingManager.GetUniqueNameForType(typeof(RsRobTarget), task);
			task.DataDeclarations.Add(robTarget);
			RsTarget rsTarget = new RsTarget(wobj, robTarget);
			bool flip = false;
			// The Back and BackFlip configurations ask the solver for the flipped solution; every
			// other status uses the unflipped one.
			if (robTarget.ConfigurationStatus == ConfigurationStatus.Back || robTarget.ConfigurationStatus == ConfigurationStatus.BackFlip)
			{
				flip = true;
			}
			double[] jointValues;
			if (!task.Mechanism.CalculateInverseKinematics(rsTarget, tool, flip, out jointValues))
			{
				task.DataDeclarations.Remove(robTarget);
				throw new CommonException("Error JointTarget", newName);
			}
			if (task.DataDeclarations.Contains(robTarget))
			{
				task.DataDeclarations.Remove(robTarget);
			}
			RsJointTarget rsJointTarget = new RsJointTarget();
			rsJointTarget.Name = newName;
			RobotAxisValues robotAxes = default(RobotAxisValues);
			int[] activeJoints = task.Mechanism.GetActiveJoints();
			// The solved values are scattered back to their 1-based axis slots, the reverse of
			// CreateVirtualJointTarget. Slots with no active joint stay 0, and the loop stops at
			// the shorter of the two arrays.
			double[] axisValues = new double[6];
			for (int i = 0; i < activeJoints.Length && i < jointValues.Length; i++)
			{
				axisValues[activeJoints[i] - 1] = jointValues[i];
			}
			RobotAxisValues.SetAxisValues(ref robotAxes, axisValues);
			// The new joint target is added to the task before its axes are set. It takes the name
			// passed in, so the caller must already have removed any declaration with that name.
			task.DataDeclarations.Add(rsJointTarget);
			rsJointTarget.SetRobotAxes(robotAxes, true);
			return rsJointTarget;
		}

		public static bool IsVCRunning(RsTask task)
		{
			// Returns false, after showing an error dialog, when the task's parent is not an IRC5
			// controller or that controller's system is not started.
			RsIrc5Controller rsIrc5Controller = task.Parent as RsIrc5Controller;
			if (rsIrc5Controller == null || rsIrc5Controller.SystemState != SystemState.Started)
			{
				ShellTaskDialog.ShowErrorMessage(string.Format(ElementToolControl.NO_VC_RUNNING, task.Name));
				return false;
			}
			return true;
		}

		public void ChangePath(RsPathProcedure path, ChangeTarget rotateOrTranslateTarget, object obj)
		{
			RsTask rsTask = (RsTask)path.Parent;
			// Caches the world matrix of each work object by name. These matrices are read before
			// any target in the path is changed.
			Dictionary<string, Matrix4> wobjMatrices = new Dictionary<string, Matrix4>(path.Instructions.Count);
			foreach (RsInstruction instruction in path.Instructions)
			{
				if (!(instruction is RsMoveInstruction rsMoveInstruction))
				{
					continue;
				}
				RsInstructionArgument wObjArgument = rsMoveInstruction.GetWObjArgument();
				// When there is no work-object argument, or it is disabled or empty, the
				// instruction is taken to use wobj0.
				string wobjName = ((wObjArgument != null && wObjArgument.Enabled && !string.IsNullOrEmpty(wObjArgument.Value)) ? wObjArgument.Value : "wobj0");
				if (!wobjMatrices.TryGetValue(wobjName, out var wobjMatrix))
				{
					wobjMatrix = ((RsWorkObject)GetDataDeclaration(rsTask, path.ModuleName, wobjName)).ObjectFrame.GlobalMatrix;
					wobjMatrices.Add(wobjName, wobjMatrix);
				}
				List<RsInstructionArgument> pointArguments = new List<RsInstructionArgument>(3);
				RsInstructionArgument toPointArgument = rsMoveInstruction.GetToPointArgument();
				// Via and circle points are collected only when the instruction has a to point. A
				// joint move leaves the list empty and is handled further down.
				if (toPointArgument != null)
				{
					pointArguments.Add(toPointArgument);
					RsInstructionArgument viaPointArgument = rsMoveInstruction.GetViaPointArgument();
					if (viaPointArgument != null)
					{
						pointArguments.Add(viaPointArgument);
					}
					RsInstructionArgument cirPointArgument = rsMoveInstruction.GetCirPointArgument();
					if (cirPointArgument != null)
					{
						pointArguments.Add(cirPointArgument);
					}
				}
				foreach (RsInstructionArgument pointArgument in pointArguments)
				{
					RsRobTarget rsRobTarget = (RsRobTarget)GetDataDeclaration(rsTask, path.ModuleName, pointArgument.Value);
					// The declaration object itself is the key. Each rob target is changed at most
					// once, even when several instructions refer to it.
					if (!m_duplicateTargets.ContainsKey(rsRobTarget))
					{
						m_duplicateTargets.Add(rsRobTarget, null);
						RsTarget[] targets = rsTask.FindTargetsByRobTarget(rsRobTarget);
						rotateOrTranslateTarget(rsRobTarget, wobjMatrix, obj, targets);
					}
				}
				// An empty list marks a joint move. Its joint target is converted to a pose,
				// changed by the callback and then solved back, which needs a running virtual
				// controller.
				if (pointArguments.Count <= 0)
				{
					if (!IsVCRunning(rsTask))
					{
						throw new CommonException("No VC running");
					}
					RsJointTarget rsJointTarget = (RsJointTarget)GetDataDeclaration(rsTask, path.ModuleName, rsMoveInstruction.GetToJointPosArgument().Value);
					if (!m_duplicateTargets.ContainsKey(rsJointTarget))
					{
						RsInstructionArgument toolArgument = rsMoveInstruction.GetToolArgument();
						// Without a tool argument, tool0 is used.
						RsToolData tool = (RsToolData)GetDataDeclaration(rsTask, path.ModuleName, (toolArgument != null) ? toolArgument.Value : "tool0");
						string name = rsJointTarget.Name;
						RsRobTarget robTarget = CreateVirtualJointTarget(rsTask, rsJointTarget, "VJT");
						// The pose changed is the tool's TCP in the work object, as the solve below reads it.
						robTarget.Frame.Matrix = wobjMatrix.Inverse() * robTarget.Frame.Matrix * tool.Frame.Matrix;
						// The original joint target is removed before a new one with the same name
						// is created, and put back when none can be.
						rsTask.DataDeclarations.Remove(rsJointTarget);
						// Linked station targets are passed as null, because the virtual rob
						// target belongs to no station target.
						rotateOrTranslateTarget(robTarget, wobjMatrix, obj, null);
						RsWorkObject wobj = (RsWorkObject)GetDataDeclaration(rsTask, path.ModuleName, wobjName);
						RsJointTarget newJointTarget;
						try
						{
							// On failure the original joint target is put back so the task keeps a
							// declaration under that name, and the exception is passed on.
							newJointTarget = CreateJointTargetFromRobTarget(robTarget, rsTask, name, wobj, tool);
						}
						catch
						{
							rsTask.DataDeclarations.Add(rsJointTarget);
							throw;
						}
						// The new declaration is recorded, not the removed one, because later
						// lookups by the same name return the new object. Two MoveAbsJ
						// instructions to the same joint target are therefore converted only once.
						m_duplicateTargets.Add(newJointTarget, null);
					}
				}
			}
		}

		public static RsDataDeclaration GetDataDeclaration(RsTask task, string moduleName, string declarationName)
		{
			// The lookup is resolved from the scope of the named module. A missing name throws
			// CommonException carrying that name, so callers never receive null.
			RsDataDeclaration rsDataDeclaration = task.FindDataDeclarationFromModuleScope(declarationName, moduleName);
			if (rsDataDeclaration == null)
			{
				throw new CommonException("DataDeclaration not found", declarationName);
			}
			return rsDataDeclaration;
		}

		internal static void TranslateTarget(RsRobTarget robTarget, Matrix4 wobjMatrix, object obj, RsTarget[] targets)
		{
			Vector3 offset = (Vector3)obj;
			// The offset is applied to the pose in world coordinates and mapped back into
			// work-object coordinates. The linked station targets below get the same offset.
			Matrix4 globalMatrix = wobjMatrix * robTarget.Frame.Matrix;
			globalMatrix.Translate(offset);
			robTarget.Frame.Matrix = wobjMatrix.Inverse() * globalMatrix;
			if (targets == null)
			{
				return;
			}
			foreach (RsTarget rsTarget in targets)
			{
				Matrix4 referenceMatrix = rsTarget.ReferenceFrame.GlobalMatrix;
				referenceMatrix.Translate(offset);
				rsTarget.ReferenceFrame.GlobalMatrix = referenceMatrix;
			}
		}
	}
	/// <summary>
	/// Reorients the targets of one path procedure between its first and last target, leaving their
	/// positions as they were. m_targets and m_workObjectMatrices are rebuilt on each
	/// InterpolatePath call.
	/// </summary>
	internal class PathInterpolationHelper
	{
		private Dictionary<string, Matrix4> m_workObjectMatrices;

		private RsPathProcedure m_path;

		private RsTask m_task;

		private List<TargetInfo> m_targets;

		public PathInterpolationHelper(RsPathProcedure path)
		{
			m_path = path;
			m_task = (RsTask)m_path.Parent;
		}

		public void InterpolatePath(bool linear, Axis lockAxis)
		{
			// Empty names mean no range, so the whole path is interpolated.
			this.InterpolatePath(linear, lockAxis, "", "");
		}

		public void InterpolatePath(bool linear, Axis lockAxis, string startTarget, string endTarget)
		{
			// Target collection must come first, because the count and segment lengths are read
			// from m_targets.
			GetTargetsToInterpolate(startTarget, endTarget, linear);
			int count = m_targets.Count;
			// A start, an end and at least one target between them are required. A range whose
			// start and end name the same target yields only one target and fails here.
			if (count < 3)
			{
				throw new CommonException("Too few targets");
			}
			// The cache must exist before GetSegmentLengths, which reads world matrices through
			// it.
			m_workObjectMatrices = new Dictionary<string, Matrix4>(count);
			// When not linear, the fraction for target i is i/(count-1). For example, 5 targets
			// give 0.25, 0.5 and 0.75 for the three inner targets.
			double totalLength = (linear ? GetSegmentLengths() : (count - 1));
			if (lockAxis == Axis.None)
			{
				InterpolateTargetsByQuaternion(linear, totalLength);
			}
			else
			{
				InterpolateTargetsBySlerpAndAlign(linear, totalLength, lockAxis);
			}
		}

		private void GetStartAndEndMatrices(out Matrix4 startGlobalMatrix, out Matrix4 endGlobalMatrix)
		{
			TargetInfo startInfo = m_targets[0];
			startGlobalMatrix = GetTargetGlobalMatrix(startInfo, out var _);
			// The pose each end had before any change is recorded here; AlignTargets later reads
			// its axes. The ends are not reoriented, but a joint-target end is still solved again
			// and its declaration replaced.
			m_targets[0].originalMat = startGlobalMatrix;
			if (startInfo.TargetType == TargetTypes.JointTarget)
			{
				ConvertToJointTarget(startInfo);
			}
			TargetInfo endInfo = m_targets[m_targets.Count - 1];
			endGlobalMatrix = GetTargetGlobalMatrix(endInfo, out var _);
			m_targets[m_targets.Count - 1].originalMat = endGlobalMatrix;
			if (endInfo.TargetType == TargetTypes.JointTarget)
			{
				ConvertToJointTarget(endInfo);
			}
		}

		private Matrix4 GetTargetGlobalMatrix(TargetInfo targetInfo, out Matrix4 wObjMatrix)
		{
			// The work-object matrix is cached by work-object name alone.
			if (!m_workObjectMatrices.TryGetValue(targetInfo.WorkObject, out wObjMatrix))
			{
				RsWorkObject rsWorkObject = (RsWorkObject)PathHelper.GetDataDeclaration(m_task, targetInfo.Module, targetInfo.WorkObject);
				wObjMatrix = rsWorkObject.ObjectFrame.GlobalMatrix;
				m_workObjectMatrices.Add(targetInfo.WorkObject, wObjMatrix);
			}
			return wObjMatrix * targetInfo.Target.Frame.Matrix;
		}

		private void SetTargetGlobalMatrix(TargetInfo targetInfo, Matrix4 globalMat)
		{
			if (!m_workObjectMatrices.TryGetValue(targetInfo.WorkObject, out var wObjMatrix))
			{
				wObjMatrix = ((RsWorkObject)PathHelper.GetDataDeclaration(m_task, targetInfo.Module, targetInfo.WorkObject)).ObjectFrame.GlobalMatrix;
				m_workObjectMatrices.Add(targetInfo.WorkObject, wObjMatrix);
			}
			// The inverted work-object matrix maps the new world pose back into the target's
			// work-object frame.
			wObjMatrix.InvertRigid();
			targetInfo.Target.Frame.Matrix = wObjMatrix * globalMat;
		}

		private void GetTargetsToInterpolate(string startTarget, string endTarget, bool linear)
		{
			// A range applies only when both names are non-empty; otherwise collection starts with
			// the first target.
			bool hasRange = startTarget.Length > 0 && endTarget.Length > 0;
			bool collecting = !hasRange;
			m_targets = new List<TargetInfo>(m_path.Instructions.Count * 2);
			foreach (RsInstruction instruction in m_path.Instructions)
			{
				if (!(instruction is RsMoveInstruction moveInstruction))
				{
					continue;
				}
				foreach (TargetInfo targetInfo in GetMoveInstructionTargetInfo(moveInstruction))
				{
					// Targets are skipped until one whose MixedTarget equals the start name
					// appears. An end name met before the start is ignored.
					if (!collecting)
					{
						if (!(targetInfo.MixedTarget == startTarget))
						{
							continue;
						}
						// In linear mode, a circle point cannot start or end the range, because
						// its arc length depends on the neighbouring points.
						if (linear && targetInfo.TargetType == TargetTypes.CirPoint)
						{
							throw new CommonException("No start cirPoint");
						}
						collecting = true;
					}
					m_targets.Add(targetInfo);
					if (hasRange && targetInfo.MixedTarget == endTarget)
					{
						if (linear && targetInfo.TargetType == TargetTypes.CirPoint)
						{
							throw new CommonException("No end cirPoint");
						}
						return;
					}
				}
			}
			// Reaching this point with a range set means the end name never matched after the
			// start.
			if (!collecting)
			{
				throw new CommonException("StartTarget not found", startTarget);
			}
			if (hasRange)
			{
				throw new CommonException("EndTarget not found", endTarget);
			}
		}

		/// <summary>
		/// Targets are listed in travel order: via point, then circle point, then to point. Joint
		/// moves produce a virtual rob target. The joint target is replaced later, when it is
		/// converted, under its stored name.
		/// </summary>
		private List<TargetInfo> GetMoveInstructionTargetInfo(RsMoveInstruction moveInstruction)
		{
			// Every declaration is looked up in the scope of the path procedure's module.
			string moduleName = (moveInstruction.Parent as RsPathProcedure).ModuleName;
			List<TargetInfo> targetInfos = new List<TargetInfo>(3);
			RsInstructionArgument wObjArgument = moveInstruction.GetWObjArgument();
			string wobjName = ((wObjArgument != null && wObjArgument.Enabled && !string.IsNullOrEmpty(wObjArgument.Value)) ? wObjArgument.Value : "wobj0");
			RsInstructionArgument toPointArgument = moveInstruction.GetToPointArgument();
			if (toPointArgument != null)
			{
				RsInstructionArgument viaPointArgument = moveInstruction.GetViaPointArgument();
				if (viaPointArgument != null)
				{
					RsRobTarget viaPoint = (RsRobTarget)PathHelper.GetDataDeclaration(m_task, moduleName, viaPointArgument.Value);
					targetInfos.Add(new TargetInfo(viaPoint, wobjName, TargetTypes.ViaPoint, moduleName));
				}
				RsInstructionArgument cirPointArgument = moveInstruction.GetCirPointArgument();
				if (cirPointArgument != null)
				{
					RsRobTarget cirPoint = (RsRobTarget)PathHelper.GetDataDeclaration(m_task, moduleName, cirPointArgument.Value);
					targetInfos.Add(new TargetInfo(cirPoint, wobjName, TargetTypes.CirPoint, moduleName));
				}
				RsRobTarget toPoint = (RsRobTarget)PathHelper.GetDataDeclaration(m_task, moduleName, toPointArgument.Value);
				targetInfos.Add(new TargetInfo(toPoint, wobjName, TargetTypes.ToPoint, moduleName));
				return targetInfos;
			}
			string jointTargetName = moveInstruction.GetToJointPosArgument().Value;
			if (!PathHelper.IsVCRunning(m_task))
			{
				throw new CommonException("No VC running");
			}
			RsJointTarget jointTarget = (RsJointTarget)PathHelper.GetDataDeclaration(m_task, moduleName, jointTargetName);
			// The virtual rob target gets a unique generated name. Ranges still match joint moves
			// by the joint target's name, through MixedTarget.
			string uniqueNameForType = NamingManager.GetUniqueNameForType(typeof(RsRobTarget), m_task);
			RsRobTarget virtualTarget = PathHelper.CreateVirtualJointTarget(m_task, jointTarget, uniqueNameForType);
			RsInstructionArgument toolArgument = moveInstruction.GetToolArgument();
			// The pose interpolated is the tool's TCP in the work object, as ConvertToJointTarget reads it.
			RsToolData tool = (RsToolData)PathHelper.GetDataDeclaration(m_task, moduleName, toolArgument.Value);
			virtualTarget.Frame.Matrix = ((RsWorkObject)PathHelper.GetDataDeclaration(m_task, moduleName, wobjName)).ObjectFrame.GlobalMatrix.Inverse() * virtualTarget.Frame.Matrix * tool.Frame.Matrix;
			TargetInfo targetInfo = new TargetInfo(virtualTarget, wobjName, TargetTypes.JointTarget, moduleName);
			// The joint target and tool names are stored so ConvertToJointTarget can find these
			// declarations again later.
			targetInfo.JointTarget = jointTargetName;
			targetInfo.Tool = toolArgument.Value;
			targetInfos.Add(targetInfo);
			return targetInfos;
		}

		private double GetSegmentLengths()
		{
			double totalLength = 0.0;
			Vector3 previousPoint = default(Vector3);
			bool toPointCounted = false;
			for (int i = 0; i < m_targets.Count; i++)
			{
				TargetInfo targetInfo = m_targets[i];
				// Each target's SegmentLength is the length travelled to reach it from the
				// previous target. The first target keeps 0.
				Vector3 translation = GetTargetGlobalMatrix(targetInfo, out var _).Translation;
				if (i == 0)
				{
					if (targetInfo.TargetType == TargetTypes.CirPoint)
					{
						throw new CommonException("No start cirPoint");
					}
					previousPoint = translation;
					continue;
				}
				// A to point already measured as the end of an arc is skipped, but it becomes the
				// start point of the next segment.
				if (toPointCounted)
				{
					toPointCounted = false;
					previousPoint = translation;
					continue;
				}
				if (targetInfo.TargetType == TargetTypes.CirPoint)
				{
					TargetInfo toPointInfo = m_targets[i + 1];
					toPointCounted = true;
					Vector3 toPointTranslation = GetTargetGlobalMatrix(toPointInfo, out var _).Translation;
					// Through a circle, the circle point gets the arc from the previous point and
					// the to point gets the arc from the circle point. With radius 100 and the
					// points at 0°, 90° and 180°, each arc is about 157.1.
					if (MathFunctions.ThreePointCircle(previousPoint, translation, toPointTranslation, out var radius, out var center, out var _))
					{
						Vector3 radial = previousPoint - center;
						Vector3 cirRadial = translation - center;
						double arcLength = radial.Angle(cirRadial) * radius;
						targetInfo.SegmentLength = arcLength;
						totalLength += arcLength;
						radial = toPointTranslation - center;
						arcLength = radial.Angle(cirRadial) * radius;
						toPointInfo.SegmentLength = arcLength;
						totalLength += arcLength;
						previousPoint = translation;
						continue;
					}
					// When the three points give no circle, the to point gets its straight
					// distance from the circle point. The circle point then falls through and gets
					// its own straight distance from the previous point.
					double toPointLength = toPointTranslation.Distance(translation);
					toPointInfo.SegmentLength = toPointLength;
					totalLength += toPointLength;
				}
				double segmentLength = translation.Distance(previousPoint);
				targetInfo.SegmentLength = segmentLength;
				totalLength += segmentLength;
				previousPoint = translation;
			}
			return totalLength;
		}

		private void InterpolateTargetsByQuaternion(bool linear, double totalLength)
		{
			// Start and end must be read first, because every inner orientation is blended from
			// these two quaternions.
			GetStartAndEndMatrices(out var startGlobalMatrix, out var endGlobalMatrix);
			Quaternion startQuaternion = startGlobalMatrix.Quaternion;
			Quaternion endQuaternion = endGlobalMatrix.Quaternion;
			double travelled = 0.0;
			for (int i = 1; i < m_targets.Count - 1; i++)
			{
				TargetInfo targetInfo = m_targets[i];
				RsRobTarget target = targetInfo.Target;
				Matrix4 wObjMatrix;
				Matrix4 targetGlobalMatrix = GetTargetGlobalMatrix(targetInfo, out wObjMatrix);
				targetInfo.originalMat = targetGlobalMatrix;
				double fraction;
				if (linear)
				{
					travelled += targetInfo.SegmentLength;
					// In linear mode, the fraction is the distance travelled so far over the
					// total. For segment lengths 0, 100, 300 and 100 (total 500), the two inner
					// targets get 0.2 and 0.8.
					fraction = travelled / totalLength;
				}
				else
				{
					fraction = i / totalLength;
				}
				// Only the rotation part is replaced, so the target's position is kept.
				targetGlobalMatrix.Quaternion = startQuaternion.Interpolate(endQuaternion, fraction);
				target.Frame.Matrix = wObjMatrix.Inverse() * targetGlobalMatrix;
				if (targetInfo.TargetType == TargetTypes.JointTarget)
				{
					// A joint move's declaration is solved again from its reoriented virtual pose.
					ConvertToJointTarget(targetInfo);
				}
			}
		}

		private void InterpolateTargetsBySlerpAndAlign(bool linear, double totalLength, Axis lockAxis)
		{
			// Alignment must follow interpolation, because it reads the originalMat values written
			// during interpolation. Joint targets are therefore solved twice.
			InterpolateTargetsByQuaternion(linear, totalLength);
			AlignTargets(lockAxis);
		}

		private RsJointTarget ConvertToJointTarget(TargetInfo info)
		{
			if (info == null)
			{
				throw new ArgumentNullException("ConvertToJointTarget");
			}
			RsRobTarget target = info.Target;
			RsWorkObject wobj = (RsWorkObject)PathHelper.GetDataDeclaration(m_task, info.Module, info.WorkObject);
			RsToolData tool = (RsToolData)PathHelper.GetDataDeclaration(m_task, info.Module, info.Tool);
			// The joint target is removed only here, just before its replacement is created, and
			// put back when none can be.
			RsDataDeclaration jointTarget = PathHelper.GetDataDeclaration(m_task, info.Module, info.JointTarget);
			// The joint target is found by name each time. A second conversion of the same target
			// replaces the declaration that the first one created.
			m_task.DataDeclarations.Remove(jointTarget);
			try
			{
				return PathHelper.CreateJointTargetFromRobTarget(target, m_task, info.JointTarget, wobj, tool);
			}
			catch
			{
				m_task.DataDeclarations.Add(jointTarget);
				throw;
			}
		}

		/// <summary>
		/// Restores the chosen axis of each target to its direction before interpolation. The other
		/// two axes follow the interpolated orientation. Joint targets are solved again from the
		/// aligned pose.
		/// </summary>
		private void AlignTargets(Axis alignAxis)
		{
			foreach (TargetInfo target in m_targets)
			{
				Matrix4 matrix = GetTargetGlobalMatrix(target, out var _);
				// The axis is restored from the world pose that the target had before
				// interpolation.
				Vector3 alignVec = target.originalMat.GetAxisVector(alignAxis);
				matrix = AlignMatrix(matrix, alignVec, alignAxis);
				SetTargetGlobalMatrix(target, matrix);
				if (target.TargetType == TargetTypes.JointTarget)
				{
					ConvertToJointTarget(target);
				}
			}
		}

		private Matrix4 AlignMatrix(Matrix4 origMat, Vector3 alignVec, Axis alignAxis)
		{
			Matrix4 result = default(Matrix4);
			if (alignAxis == Axis.X)
			{
				result.x = new Vector4(alignVec, 0.0);
				// The remaining axes come from cross products in the cyclic order X, Y, Z, which
				// keeps the frame right-handed. If alignVec equals origMat.x, then y = z×x gives
				// back y and z = x×y gives back z, so the frame is unchanged.
				result.y = new Vector4(new Vector3(origMat.z).Cross(alignVec), 0.0);
				result.z = new Vector4(alignVec.Cross(new Vector3(result.y)), 0.0);
			}
			else if (alignAxis == Axis.Y)
			{
				result.y = new Vector4(alignVec, 0.0);
				result.z = new Vector4(new Vector3(origMat.x).Cross(alignVec), 0.0);
				result.x = new Vector4(alignVec.Cross(new Vector3(result.z)), 0.0);
			}
			else
			{
				result.z = new Vector4(alignVec, 0.0);
				result.x = new Vector4(new Vector3(origMat.y).Cross(alignVec), 0.0);
				result.y = new Vector4(alignVec.Cross(new Vector3(result.x)), 0.0);
			}
			result.x.Normalize();
			result.y.Normalize();
			result.z.Normalize();
			// The translation is copied from the input, so only the orientation changes.
			result.t = origMat.t;
			return result;
		}
	}
	/// <summary>
	/// Holds one target of the interpolated path: its rob target (virtual for a joint move),
	/// work-object and module names, and its kind. It also holds the length of the segment leading
	/// to it and the world pose it had before interpolation.
	/// </summary>
	internal class TargetInfo
	{
		private RsRobTarget target;

		private TargetTypes targetType;

		private double segmentLength;

		private string workObject;

		private string jointTarget;

		private string tool;

		private string moduleName;

		public RsRobTarget Target => target;

		public string WorkObject => workObject;

		public TargetTypes TargetType => targetType;

		public string JointTarget
		{
			get
			{
				return jointTarget;
			}
			set
			{
				jointTarget = value;
			}
		}

		public string Tool
		{
			get
			{
				return tool;
			}
			set
			{
				tool = value;
			}
		}

		/// <summary>
		/// The name used to match range ends: the rob target's name for points, or the joint
		/// target's name for joint moves.
		/// </summary>
		public string MixedTarget
		{
			get
			{
				if (targetType != TargetTypes.JointTarget)
				{
					return target.Name;
				}
				return jointTarget;
			}
		}

		public double SegmentLength
		{
			get
			{
				return segmentLength;
			}
			set
			{
				segmentLength = value;
			}
		}

		public string Module => moduleName;

		public Matrix4 originalMat { get; set; }

		/// <summary>
		/// JointTarget and Tool stay null unless set afterwards; only joint moves set them.
		/// </summary>
		public TargetInfo(RsRobTarget target, string workObject, TargetTypes targetType, string moduleName)
		{
			this.target = target;
			this.workObject = workObject;
			this.targetType = targetType;
			this.moduleName = moduleName;
		}
	}
}

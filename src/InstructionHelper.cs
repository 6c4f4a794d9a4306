/*
 * Builds the rows of a property grid for a robot instruction's arguments, either from an existing
 * RsInstruction or from the pending TempInstructionArgument values of an InstructionData. For each
 * argument, the parameter of the same name is looked up in the instruction description. A list of
 * candidate values for its data type is gathered from the task's data declarations, the controller
 * or fixed switch values, and the argument becomes either a plain string property or a list
 * property in a DynamicPropertyContainer. Candidate name lists stay cached on the helper until
 * ClearDataNamesCache runs. Switch and optional arguments are shown with the enabled and disabled
 * marker strings from ElementToolControl, which ReadEnabledDisabledValue maps back onto an
 * argument's Enabled flag. HandleMutualExclusiveArguments resets the other alternatives of a
 * parameter group when one of them changes.
 */
using System;
using System.Collections.Generic;
using ABB.Robotics.RobotStudio.Stations;
using ABB.Robotics.RobotStudio.Stations.Forms;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.Math;
using System.Collections;
using ValleTia.GUISupport;
using System.Windows.Forms;

namespace ValleTia.ElementToolControls
{
    /// <summary>
    /// Holds one pending argument for an instruction not yet created; the name is fixed at
    /// construction while the value and enabled flag can change, and
    /// AddTemplateArgumentsToDynamicPropertyContainer reads all three.
    /// </summary>
    public class TempInstructionArgument
    {
        public TempInstructionArgument(string name, string value, bool enabled)
        {
            this.m_name = name;
            this.m_value = value;
            this.m_enabled = enabled;
        }
        public string Name
        {
            get
            {
                return m_name;
            }
        }
        public string Value
        {
            get
            {
                return m_value;
            }
            set
            {
                m_value = value;
            }
        }
        public bool Enabled
        {
            get
            {
                return m_enabled;
            }
            set
            {
                m_enabled = value;
            }
        }

        private string m_name;

        private string m_value;

        private bool m_enabled;
    }

    /// <summary>
    /// Base for tools that edit instruction arguments; each instance keeps its own copies of the
    /// marker strings and its own name caches.
    /// </summary>
    public abstract class InstructionHelper
    {
        public InstructionHelper()
        {
            // The marker strings are copied once here, so every list and comparison in this helper
            // uses the same enabled and disabled texts.
            this.m_enabled = ElementToolControl.ENABLED;
            this.m_disabled = ElementToolControl.DISABLED;
        }

        /// <summary>
        /// Appends one entry per instruction template of every action instruction description in
        /// the task; descriptions that are not action instructions add nothing.
        /// </summary>
        protected void AddActionInstructionToProcessTemplateList(List<InstructionProcessTemplate> templateList, RsTask task)
        {
            foreach (RsInstructionDescription instructionDescription in task.InstructionDescriptions)
            {
                // A description is skipped only when it has a Private attribute whose value
                // converts to true, so a Private attribute holding false leaves it listed.
                if (!((instructionDescription as ABB.Robotics.RobotStudio.ProjectObject).Attributes.ContainsAttributeKey("Private") && Convert.ToBoolean((instructionDescription as ABB.Robotics.RobotStudio.ProjectObject).Attributes["Private"])))
                {
                    RsActionInstructionDescription actionInstructionDescription = instructionDescription as RsActionInstructionDescription;
                    if (actionInstructionDescription != null)
                    {
                        foreach (RsInstructionTemplate instructionTemplate in actionInstructionDescription.InstructionTemplates)
                        {
                            templateList.Add(new InstructionProcessTemplate(instructionDescription, instructionTemplate));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds one property per argument of an existing instruction. An argument with no matching
        /// parameter in the description gets no data type and is shown as its plain text.
        /// </summary>
        protected void AddInstructionArgumentToDynamicPropertyContainer(RsInstruction instruction, DynamicPropertyContainer dynamicPropertyContainer, RsTask task, RsInstructionDescription instructionDescription)
        {
            // True when any argument is a plain Target point; it is passed down so a wobjdata
            // argument gets no list of work objects.
            bool readOnlyWorkObject = this.CheckIfWeShallAllowToEditTheWorkobject(instruction, instructionDescription);
            // Module and procedure names go to the data-name lookup; an instruction whose parent
            // is not a path procedure passes empty strings.
            RsPathProcedure procedure = (instruction as ABB.Robotics.RobotStudio.ProjectObject).Parent as RsPathProcedure;

            string moduleName = (procedure != null) ? procedure.ModuleName : "";
            string procedureName = (procedure != null) ? (procedure as ABB.Robotics.RobotStudio.ProjectObject).Name : "";

            foreach (RsInstructionArgument instructionArgument in instruction.InstructionArguments)
            {
                string argumentName = (instructionArgument as ABB.Robotics.RobotStudio.ProjectObject).Name;

                bool instructionParameterOptional;
                RsInstructionParameter instructionParameter;
                // Yields an empty data type and leaves optional false when the description has no
                // parameter of this name.
                string instructionArgumentDataType = this.GetInstructionArgumentDataType(instructionDescription, argumentName, out instructionParameterOptional, out instructionParameter);
                string value = instructionArgument.Value;
                // Empty values of switch arguments become the enabled or disabled marker according
                // to the argument's own flag; for other types the value stays empty.
                if (String.IsNullOrEmpty(value))
                {
                    value = GetSwitchDefaultValue(instructionArgument.Enabled, instructionArgumentDataType);
                }
                bool argumentEnabled = instructionArgument.Enabled;

                bool arrayOfItems;
                // instructionParameter stays null when the argument name is not found in the
                // description; such an argument has no data type, so its access mode is not read.
                string[] dataTypeItems = this.GetGenericDataDeclarationNames(task, moduleName, procedureName, instructionArgumentDataType, value, out arrayOfItems, readOnlyWorkObject, instructionParameterOptional, instructionParameter?.AccessMode ?? default(ParameterAccessMode));

                // GetGenericDataDeclarationNames falls back to a one-element array holding the
                // value itself, so the candidate list is not empty here.
                if (dataTypeItems != null && dataTypeItems.Length > 0)
                {
                    // The property ID keeps the bare argument name while the shown name gets a
                    // leading backslash for optional parameters; HandleMutualExclusiveArguments
                    // later reads the grid by the bare name, which matches this ID.
                    string argumentIDName = argumentName;
                    if (instructionParameterOptional) { argumentName = "\\" + argumentName; }

                    // An empty value takes the first candidate, e.g. a non-optional tooldata
                    // argument with no value shows whichever tool name sorts first.
                    if (value.Length == 0) { value = dataTypeItems[0]; }
                    // A disabled argument shows the disabled marker when the list contains it and
                    // otherwise the first candidate.
                    if (argumentEnabled == false) { value = dataTypeItems[this.GetIndexForArgumentDisabledDefaultValue(dataTypeItems)]; }

                    // Only a single candidate that did not come from a real list becomes a string
                    // property; a lone name from a list, such as the only tool in the task, still
                    // becomes a one-entry choice.
                    if (dataTypeItems.Length == 1 && arrayOfItems == false)
                    {
                        // Read-only status is checked only on this branch, so WObj and target
                        // arguments are locked only when they end up without a list.
                        bool readOnly = this.ArgumentReadOnlyInPropertyGrid((instructionArgument as ABB.Robotics.RobotStudio.ProjectObject).Name, instructionParameter);
                        dynamicPropertyContainer.AddProperty(argumentIDName, argumentName, typeof(string), value, readOnly, null);
                    }
                    else
                    {
                        // The last argument is false only for string, num and dnum data types.
                        dynamicPropertyContainer.AddProperty(argumentIDName, argumentName, dataTypeItems, value, IsDataTypeExclusiveChoice(instructionArgumentDataType), null);
                    }
                }
            }
        }

        /// <summary>
        /// True for every data type except string, num and dnum, including the empty type of an
        /// unmatched argument name.
        /// </summary>
        private static bool IsDataTypeExclusiveChoice(string instructionArgumentDataType)
        {
            return (instructionArgumentDataType != "string" && instructionArgumentDataType != "num" && instructionArgumentDataType != "dnum");
        }

        /// <summary>
        /// Same row building as for an existing instruction, but from the pending template
        /// arguments of InstructionData.
        /// </summary>
        protected void AddTemplateArgumentsToDynamicPropertyContainer(InstructionData instructionData, DynamicPropertyContainer dynamicPropertyContainer, RsTask task, RsInstructionDescription instructionDescription)
        {
            // A null description falls back to the one stored with the instruction data.
            if (instructionDescription == null)
            {
                instructionDescription = instructionData.InstructionDescription;
            }

            // Work-object and read-only locking apply only when the pending instruction is a move
            // instruction; for any other instruction every string property stays editable.
            bool isMoveInstruction = instructionData.Instruction is RsMoveInstruction;
            bool readOnlyWorkObject = isMoveInstruction ? CheckIfWeShallAllowToEditTheWorkobject(instructionData, instructionDescription) : false;

            foreach (TempInstructionArgument instructionArgument in instructionData.NewTemplateArguments)
            {
                string argumentName = instructionArgument.Name;

                bool instructionParameterOptional;
                RsInstructionParameter instructionParameter;
                string instructionArgumentDataType = this.GetInstructionArgumentDataType(instructionDescription, argumentName, out instructionParameterOptional, out instructionParameter);
                string value = instructionArgument.Value;

                // Value is read through Length here, so a pending argument is expected to carry a
                // non-null value; empty switch values become markers as for existing instructions.
                if (value.Length == 0)
                {
                    value = GetSwitchDefaultValue(instructionArgument.Enabled, instructionArgumentDataType);
                }
                bool argumentEnabled = instructionArgument.Enabled;

                bool arrayOfItems;
                // Module and procedure are passed as null; the name cache is keyed by task and
                // data type only, so a list already cached for this task and type is reused
                // whatever scope it was fetched for.
                string[] dataTypeItems = this.GetGenericDataDeclarationNames(task, null, null, instructionArgumentDataType, value, out arrayOfItems, readOnlyWorkObject, instructionParameterOptional, instructionParameter?.AccessMode ?? default(ParameterAccessMode));

                if (dataTypeItems != null && dataTypeItems.Length > 0)
                {
                    string argumentIDName = argumentName;
                    if (instructionParameterOptional) { argumentName = "\\" + argumentName; }

                    if (String.IsNullOrEmpty(value)) { value = dataTypeItems[0]; }
                    if (argumentEnabled == false) { value = dataTypeItems[this.GetIndexForArgumentDisabledDefaultValue(dataTypeItems)]; }

                    if (dataTypeItems.Length == 1 && arrayOfItems == false)
                    {
                        bool readOnly = isMoveInstruction ? this.ArgumentReadOnlyInPropertyGrid(instructionArgument.Name, instructionParameter) : false;
                        dynamicPropertyContainer.AddProperty(argumentIDName, argumentName, typeof(string), value, readOnly, null);
                    }
                    else
                    {
                        dynamicPropertyContainer.AddProperty(argumentIDName, argumentName, dataTypeItems, value, IsDataTypeExclusiveChoice(instructionArgumentDataType), null);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the position of the disabled marker among the candidates, or 0 when the list is
        /// null, empty or lacks it; e.g. for three candidates with the marker third it returns 2.
        /// </summary>
        private int GetIndexForArgumentDisabledDefaultValue(string[] arr)
        {
            if (arr == null || arr.Length == 0)
                return 0;

            int index = Array.IndexOf(arr, this.m_disabled);
            if (index == -1)
                return 0;
            else
                return index;
        }

        /// <summary>
        /// Maps a shown value back to the argument: the disabled marker or an empty or null value
        /// disables it, the enabled marker enables it, and both cases return true because the text
        /// was only a flag.
        /// </summary>
        protected bool ReadEnabledDisabledValue(RsInstructionArgument instructionArgument, string flagValue)
        {
            if (flagValue == this.m_disabled || String.IsNullOrEmpty(flagValue))
            {
                instructionArgument.Enabled = false;
                return true;
            }

            if (flagValue == this.m_enabled)
            {
                instructionArgument.Enabled = true;
                return true;
            }

            // Any other text is a real value, so the argument is enabled and false lets the caller
            // tell it apart from a flag.
            instructionArgument.Enabled = true;
            return false;
        }

        /// <summary>
        /// Gives the replacement value for another alternative's property: either marker becomes
        /// the disabled marker and any other value becomes an empty string.
        /// </summary>
        protected string WriteSwitchValue(RsInstructionArgument instructionArgument, string flagValue)
        {
            if (flagValue == this.m_enabled || flagValue == this.m_disabled)
            {
                return m_disabled;
            }

            return "";
        }

        /// <summary>
        /// This method handles alternatives in an instruction definition. If a argument has a value b set to something in the eTool
        /// then there will be an exception since the instruction instance will then have two or more arguments with a value.
        /// When an instruction argument in a instruction definition alternative is changed to be enabled, then that argument should
        /// not be enabled. If your install eTool does so then the user will not be asked to modify the instruction argument.
        /// </summary>
        /// <param name="instruction"></param>
        /// <param name="instructionDescription"></param>
        /// <param name="dynamicPropertyContainer"></param>
        /// <param name="instructionArgumentName"></param>
        /// <param name="instructionArgumentValue"></param>
        protected void HandleMutualExclusiveArguments(RsInstruction instruction, RsInstructionDescription instructionDescription, DynamicPropertyContainer dynamicPropertyContainer, string instructionArgumentName, string instructionArgumentValue)
        {
            List<string> argumentsToBeModified = new List<string>();
            bool handleArgument;
            RsInstructionArgument otherInstructionArgument = null;
            // Only groups with more than one parameter are alternatives, and a group is handled
            // only if the changed argument is one of its parameters; its other parameters are then
            // reset.
            foreach (RsInstructionParameterGroup instructionParameterGroup in instructionDescription.InstructionParameterGroups)
            {
                if (instructionParameterGroup.InstructionParameters.Count > 1)
                {
                    handleArgument = false;
                    foreach (RsInstructionParameter instructionParameter in instructionParameterGroup.InstructionParameters)
                    {
                        if (instructionArgumentName == instructionParameter.Name)
                        {
                            handleArgument = true;
                            break;
                        }
                    }
                    if (handleArgument)       // really is an relevant alternative
                    {
                        foreach (RsInstructionParameter instructionParameter in instructionParameterGroup.InstructionParameters)
                        {
                            if (instructionArgumentName != instructionParameter.Name)
                            {
                                argumentsToBeModified.Add(instructionParameter.Name);
                            }
                        }
                        foreach (string argument in argumentsToBeModified)
                        {
                            // Alternatives absent from the instruction are skipped; for each
                            // present one the grid value is rewritten, e.g. an enabled switch
                            // alternative becomes disabled and a named value is cleared to an
                            // empty string.
                            if (instruction.InstructionArguments.TryGetInstructionArgument(argument, ref otherInstructionArgument))
                            {
                                string otherArgumentPropertyValue = dynamicPropertyContainer.GetValue(otherInstructionArgument.Name).ToString();
                                string newValue = WriteSwitchValue(otherInstructionArgument, otherArgumentPropertyValue);

                                dynamicPropertyContainer.SetValue(otherInstructionArgument.Name, newValue);
                            }
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Searches all parameter groups in order; the first parameter whose name matches exactly
        /// gives the data type, optional flag and parameter itself. With no match it returns an
        /// empty string, false and null.
        /// </summary>
        private string GetInstructionArgumentDataType(RsInstructionDescription instructionDescription, string instructionArgumentName, out bool instructionParameterOptional, out RsInstructionParameter instructionParameter)
        {
            string instructionArgumentDataType = "";
            instructionParameterOptional = false;
            instructionParameter = null;

            foreach (RsInstructionParameterGroup instructionParameterGroup in instructionDescription.InstructionParameterGroups)
            {
                foreach (RsInstructionParameter parameter in instructionParameterGroup.InstructionParameters)
                {
                    if (parameter.Name == instructionArgumentName)
                    {
                        instructionArgumentDataType = parameter.DataType;
                        instructionParameterOptional = parameter.Optional;
                        instructionParameter = parameter;
                        return instructionArgumentDataType;
                    }
                }
            }
            return instructionArgumentDataType;
        }

        private bool ArgumentReadOnlyInPropertyGrid(string instructionArgumentName, RsInstructionParameter instructionParameter)
        {
            // A null parameter gives a null point type, so only the WObj name can make such an
            // argument read-only.
            RsPointType? parameterPointType = instructionParameter?.PointType;

            bool readOnlyArgument = false;
            // The argument named WObj and Target, InRangeTarget and OutOfRangeTarget points are
            // locked.
            if (instructionArgumentName == "WObj" || parameterPointType == RsPointType.Target || parameterPointType == RsPointType.InRangeTarget || parameterPointType == RsPointType.OutOfRangeTarget)
            {
                readOnlyArgument = true;
            }
            return readOnlyArgument;
        }

        /// <summary>
        /// Builds the candidate values for one argument from its data type and returns them as an
        /// array that is never empty: when nothing is found, the single element is the default
        /// value. arrayOfItems tells the caller whether the entries form a real choice; an empty
        /// data type skips the switch and gives only the default.
        /// </summary>
        private string[] GetGenericDataDeclarationNames(RsTask task, string moduleName, string procedureName, string dataType, string defaultValue, out bool arrayOfItems, bool readOnlyWorkobject, bool instructionParameterOptional, ParameterAccessMode accessMode)
        {
            List<string> dataTypeItems = new List<string>();
            arrayOfItems = false;

            if (dataType.Length > 0)
            {
                switch (dataType)
                {
                    // A robtarget argument gets no list, so the result is its own value alone.
                    case "robtarget":
                        break;

                    // Switch arguments always get the two markers, so a switch is always a
                    // two-entry choice.
                    case "switch":
                        dataTypeItems.Insert(0, m_disabled);
                        dataTypeItems.Insert(1, m_enabled);
                        arrayOfItems = true;
                        break;

                    // Tool names are collected once from the task and kept; later calls reuse the
                    // same list object, which the final sort reorders in place.
                    case "tooldata":
                        if (m_toolDataNames != null)
                        {
                            dataTypeItems = m_toolDataNames;
                        }
                        else
                        {
                            foreach (RsDataDeclaration dataDeclaration in task.DataDeclarations)
                            {
                                RsToolData toolData = dataDeclaration as RsToolData;
                                if (toolData != null)
                                {
                                    dataTypeItems.Add(toolData.Name);
                                }
                            }
                            dataTypeItems.Sort();
                            this.m_toolDataNames = dataTypeItems;
                        }
                        arrayOfItems = true;
                        break;

                    case "wobjdata":
                        // When the instruction has a plain Target point, the work object is not
                        // offered as a choice: the default becomes the disabled marker, and with
                        // no items that marker is the single result.
                        if (!readOnlyWorkobject)
                        {
                            if (m_workObjectNames != null)
                            {
                                dataTypeItems = m_workObjectNames;
                            }
                            else
                            {
                                foreach (RsDataDeclaration dataDeclaration in task.DataDeclarations)
                                {
                                    RsWorkObject wobjData = dataDeclaration as RsWorkObject;
                                    if (wobjData != null)
                                    {
                                        dataTypeItems.Add(wobjData.Name);
                                    }
                                }
                                dataTypeItems.Sort();

                                // Work objects always include the disabled marker, cached together
                                // with the names; the final sort decides where it appears.
                                dataTypeItems.Insert(0, this.m_disabled);
                                this.m_workObjectNames = dataTypeItems;
                            }
                            arrayOfItems = true;
                        }
                        else
                        {
                            defaultValue = m_disabled;
                        }
                        break;

                    // Lists one-dimensional arrays declared with data type tasks, with the type
                    // name compared without case.
                    case "tasks":
                        RsDataDeclaration[] taskList = task.FindDataDeclarationsByType(typeof(RsGenericDataDeclaration));
                        for (int cnt = 0; cnt < taskList.Length; cnt++)
                        {
                            RsGenericDataDeclaration genDataDecl = (RsGenericDataDeclaration)taskList[cnt];
                            if (genDataDecl.GetDimensions().Length == 1 && string.Compare(genDataDecl.DataType, "tasks", true) == 0)
                                dataTypeItems.Add(genDataDecl.Name);      // return a list of "tasks" type
                            else
                                continue;
                        }
                        dataTypeItems.Sort();
                        arrayOfItems = true;
                        break;
                    // Lists declarations of data type syncident with no dimensions, with the type
                    // name compared without case.
                    case "syncident":
                        RsDataDeclaration[] syncIdentList = task.FindDataDeclarationsByType(typeof(RsGenericDataDeclaration));
                        for (int cnt = 0; cnt < syncIdentList.Length; cnt++)
                        {
                            RsGenericDataDeclaration genDataDecl = (RsGenericDataDeclaration)syncIdentList[cnt];
                            if (genDataDecl.GetDimensions().Length == 0 && string.Compare(genDataDecl.DataType, "syncident", true) == 0)
                                dataTypeItems.Add(genDataDecl.Name);      // return a list of "syncident" type
                            else
                                continue;
                        }
                        dataTypeItems.Sort();
                        arrayOfItems = true;
                        break;
                    case "mecunit":
                        // Lists the process units and rotators of the controller that owns the
                        // task; a task whose parent is not an RsIrc5Controller finds none.
                        RsIrc5Controller controller = (task as ABB.Robotics.RobotStudio.ProjectObject).Parent as RsIrc5Controller;
                        if (controller != null)
                        {
                            foreach (RsMechanicalUnit mechUnit in controller.MechanicalUnits)
                            {
                                if (mechUnit.MechanicalUnitType == MechanicalUnitType.ProcessUnit || mechUnit.MechanicalUnitType == MechanicalUnitType.Rotator)
                                {
                                    dataTypeItems.Add(mechUnit.Name);
                                }
                            }
                        }
                        // The placeholder keeps the list from being empty, so a mecunit argument
                        // is always a choice even without units.
                        if (dataTypeItems.Count == 0)  // if there are no mechanical units available add a NONE
                        {
                            dataTypeItems.Add(ElementToolControl.NO_MECHANICAL_UNIT );
                        }
                        arrayOfItems = true;
                        break;

                    default:
                        {
                            // Any other type takes names from the per-task cache; arrayOfItems
                            // becomes true only if declared data was found, so the fixed entries
                            // added below do not set it by themselves.
                            dataTypeItems.AddRange(this.GetDataNamesByDataTypeFromCache(task, moduleName, procedureName, dataType));
                            if (dataTypeItems.Count > 0)
                                arrayOfItems = true;

                            dataTypeItems.Sort();

                            // dionum offers 1 and 0 and a read-write bool offers TRUE and FALSE
                            // besides declared names; e.g. a read-write bool with no declared data
                            // yields TRUE and FALSE with arrayOfItems false, which the caller
                            // still shows as a list because it has two entries.
                            if (dataType == "dionum")
                            {
                                dataTypeItems.Insert(0, "1");
                                dataTypeItems.Insert(1, "0");
                            }

                            if (dataType == "bool" && accessMode == ParameterAccessMode.ReadWrite)
                            {
                                dataTypeItems.Insert(0, "TRUE");
                                dataTypeItems.Insert(1, "FALSE");
                            }

                            // Optional parameters can be switched off through the disabled marker,
                            // e.g. an optional num with one declared variable gives that name and
                            // the marker as a choice.
                            if (instructionParameterOptional)
                            {
                                dataTypeItems.Insert(0, m_disabled);
                            }

                            break;
                        }
                }
            }
            if (dataTypeItems != null && dataTypeItems.Count != 0)
            {
                // Every non-empty result is sorted with UIServices.NaturalOrderSort, so the insert
                // positions used above do not fix the final order.
                dataTypeItems.Sort(new Comparison<string>(UIServices.NaturalOrderSort));
                return dataTypeItems.ToArray();
            }
            else
            {
                return new string[] { defaultValue };
            }

        }

        /// <summary>
        /// Returns names of declarations of the given type, held in a table per task whose inner
        /// table maps data type to a string array. The key ignores module and procedure, so the
        /// first fetch for a task and type is reused for any scope. A null task returns null, and a
        /// stored null entry is fetched again on the next call.
        /// </summary>
        private string[] GetDataNamesByDataTypeFromCache(RsTask task, string moduleName, string procedureName, string dataType)
        {
            if (task == null)
                return (null);

            if (this.m_dataNamesCache[task] != null)
            {
                if (((Hashtable)this.m_dataNamesCache[task])[dataType] != null)
                    return ((Hashtable)this.m_dataNamesCache[task])[dataType] as string[];

                ((Hashtable)this.m_dataNamesCache[task])[dataType] = RobotStudio.API.Internal.ControllerHelper.GetDataNamesByDataType(task, moduleName, procedureName, dataType, true);
                return ((Hashtable)this.m_dataNamesCache[task])[dataType] as string[];
            }

            this.m_dataNamesCache[task] = new Hashtable();
            ((Hashtable)this.m_dataNamesCache[task])[dataType] = RobotStudio.API.Internal.ControllerHelper.GetDataNamesByDataType(task, moduleName, procedureName, dataType, true);
            return ((Hashtable)this.m_dataNamesCache[task])[dataType] as string[];
        }

        /// <summary>
        /// Drops every cached list so the next build reads the task again; the tool and work-object
        /// lists have no task key and otherwise keep the names of the task first scanned.
        /// </summary>
        protected void ClearDataNamesCache()
        {
            this.m_dataNamesCache.Clear();
            this.m_toolDataNames = null;
            this.m_workObjectNames = null;
        }

        /// <summary>
        /// Only switch arguments get a default, the enabled or disabled marker chosen by the flag;
        /// any other type returns an empty string.
        /// </summary>
        private string GetSwitchDefaultValue(bool argumentEnabled, string instructionArgumentDataType)
        {
            if (instructionArgumentDataType == "switch")
            {
                if (argumentEnabled)
                    return this.m_enabled;
                else
                    return this.m_disabled;
            }
            return "";
        }

        /// <summary>
        /// True when any template argument is a plain Target point. The work object is then treated
        /// as read-only. An argument whose name the description lacks is no Target point.
        /// </summary>
        private bool CheckIfWeShallAllowToEditTheWorkobject(InstructionData instructionData, RsInstructionDescription instructionDescription)
        {
            foreach (TempInstructionArgument instructionArgument in instructionData.NewTemplateArguments)
            {
                bool instructionParameterOptional;
                RsInstructionParameter instructionParameter;
                this.GetInstructionArgumentDataType(instructionDescription, instructionArgument.Name, out instructionParameterOptional, out instructionParameter);
                // Only a plain Target counts; InRangeTarget and OutOfRangeTarget points leave the
                // work object offered as a list.
                if (instructionParameter?.PointType == RsPointType.Target)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same test over the arguments of an existing instruction; an argument with no matching
        /// parameter is not a Target point.
        /// </summary>
        private bool CheckIfWeShallAllowToEditTheWorkobject(RsInstruction instruction, RsInstructionDescription instructionDescription)
        {
            foreach (RsInstructionArgument instructionArgument in instruction.InstructionArguments)
            {
                bool instructionParameterOptional;
                RsInstructionParameter instructionParameter;
                this.GetInstructionArgumentDataType(instructionDescription, instructionArgument.Name, out instructionParameterOptional, out instructionParameter);
                if (instructionParameter?.PointType == RsPointType.Target)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Maps each task to a Hashtable of data type to name array; filled by
        /// GetDataNamesByDataTypeFromCache and emptied by ClearDataNamesCache.
        /// </summary>
        private Hashtable m_dataNamesCache = new Hashtable();
        private string m_enabled;
        private string m_disabled;
        /// <summary>
        /// Sorted tool names, and work-object names with the disabled marker, each taken from the
        /// first task scanned and shared by later calls until cleared.
        /// </summary>
        private List<string> m_toolDataNames;
        private List<string> m_workObjectNames;


    }
}

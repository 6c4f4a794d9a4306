/*
 * Wraps one selectable instruction template, either as an action instruction holding its
 * instruction description and instruction template, or as a move instruction holding a process
 * definition, a process template and the given instruction type. Each constructor fills one pair
 * and sets the other pair to null, and the process constructor leaves InstructionTemplate at its
 * default null. ToString builds the shown text from whichever pair applies.
 */
using ABB.Robotics.RobotStudio.Stations;
using ABB.Robotics.RobotStudio;

namespace ValleTia.ElementToolControls
{
    public class InstructionProcessTemplate
    {
        private InstructionType m_InstructionType;

        private RsProcessDefinition m_ProcessDefinition;

        private RsInstructionDescription m_InstructionDescription;
        private RsProcessTemplate m_ProcessTemplate;
        private RsInstructionTemplate m_InstructionTemplate;

        /// <summary>
        /// Always typed as ActionInstruction; AddActionInstructionToProcessTemplateList creates one
        /// of these per action template.
        /// </summary>
        public InstructionProcessTemplate(RsInstructionDescription instructionDescription, RsInstructionTemplate instructionTemplate)
        {
            m_InstructionType = InstructionType.ActionInstruction;
            m_ProcessDefinition = null;
            m_InstructionDescription = instructionDescription;
            m_ProcessTemplate = null;
            m_InstructionTemplate = instructionTemplate;
        }

        public InstructionProcessTemplate(RsProcessDefinition processDefinition, RsProcessTemplate processTemplate, InstructionType instructionType)
        {
            m_InstructionType = instructionType;
            m_ProcessDefinition = processDefinition;
            m_InstructionDescription = null;
            m_ProcessTemplate = processTemplate;
        }

        public InstructionType InstructionType
        {
            get
            {
                return m_InstructionType;
            }
        }

        public RsProcessDefinition ProcessDefinition
        {
            get
            {
                return m_ProcessDefinition;
            }
        }

        public RsInstructionDescription InstructionDescription
        {
            get
            {
                return m_InstructionDescription;
            }
        }

        public RsProcessTemplate ProcessTemplate
        {
            get
            {
                return m_ProcessTemplate;
            }
        }

        public RsInstructionTemplate InstructionTemplate
        {
            get
            {
                return m_InstructionTemplate;
            }
        }

        /// <summary>
        /// Action entries show the description name then the template name, robtarget and
        /// jointtarget move entries show the process definition then the template, and any other
        /// instruction type gives an empty string.
        /// </summary>
        override public string ToString()
        {
            string templateString = "";

            if (m_InstructionType == InstructionType.ActionInstruction)
            {
                templateString = this.m_InstructionDescription.Name + " " + this.m_InstructionTemplate.Name;
            }
            if (m_InstructionType == InstructionType.RobTargetMoveInstruction ||
                m_InstructionType == InstructionType.JointTargetMoveInstruction)
            {
                templateString = this.m_ProcessDefinition.Name + " " + this.m_ProcessTemplate.Name;
            }

            return templateString;
        }
    }
}

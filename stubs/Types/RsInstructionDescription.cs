// Stand-in for the host SDK: the description of a RAPID instruction (its parameters in groups of
// alternatives) and, for action instructions, the templates the user picks from.
using System.Collections.Generic;

namespace ABB.Robotics.RobotStudio.Stations
{
    public enum ParameterAccessMode { In, ReadWrite }

    public partial class RsInstructionParameter : ProjectObject
    {
        public string DataType { get; set; }
        public bool Optional { get; set; }
        public ParameterAccessMode AccessMode { get; set; }
        public RsPointType PointType { get; set; }
    }

    /// <summary>Parameters of which an instruction takes one (more than one are alternatives).</summary>
    public partial class RsInstructionParameterGroup
    {
        public List<RsInstructionParameter> InstructionParameters { get; } = new List<RsInstructionParameter>();
    }

    public partial class RsInstructionDescription : ProjectObject
    {
        public List<RsInstructionParameterGroup> InstructionParameterGroups { get; } = new List<RsInstructionParameterGroup>();
    }

    public partial class RsActionInstructionDescription : RsInstructionDescription
    {
        public List<RsInstructionTemplate> InstructionTemplates { get; } = new List<RsInstructionTemplate>();
    }

    public partial class RsInstructionTemplate : ProjectObject
    {
    }
}

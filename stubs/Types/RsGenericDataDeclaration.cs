// Stand-in for the host SDK: a RAPID data declaration of any other data type, scalar or array.
namespace ABB.Robotics.RobotStudio.Stations
{
    public partial class RsGenericDataDeclaration : RsDataDeclaration
    {
        private readonly int[] _dimensions;

        public RsGenericDataDeclaration(string dataType, params int[] dimensions)
        {
            DataType = dataType;
            _dimensions = dimensions;
        }

        public string DataType { get; }

        /// <summary>The size of each array dimension; empty for a scalar.</summary>
        public int[] GetDimensions() => (int[])_dimensions.Clone();
    }
}

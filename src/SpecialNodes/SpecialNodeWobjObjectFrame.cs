using ABB.Robotics.RobotStudio.Stations;

namespace ValleTia.SpecialNodes
{
    /// <summary>
    /// Browser node that stands for the object frame of a work object.
    /// </summary>
    public class SpecialNodeWobjObjectFrame
    {
        public SpecialNodeWobjObjectFrame(RsWorkObject workObject)
        {
            WorkObject = workObject;
        }

        public RsWorkObject WorkObject { get; }
    }
}

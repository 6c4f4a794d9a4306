namespace ValleTia.SpecialNodes
{
    /// <summary>
    /// Browser node that stands for the object frame of a work object.
    /// </summary>
    public class SpecialNodeWobjObjectFrame
    {
    }
}

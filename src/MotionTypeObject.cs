/*
 * Wraps a MotionType value, Joint when none is given, exposes it read-only and shows it by the
 * enum member's name in ToString.
 */
using ABB.Robotics.RobotStudio.Stations;

namespace ValleTia.ElementToolControls
{
  public class MotionTypeObject
  {
    public MotionTypeObject()
    {
      this.m_MotionType = MotionType.Joint;
    }

    public MotionTypeObject(MotionType motionType)
    {
      this.m_MotionType = motionType;
    }

    public MotionType InstructionMotionType
    {
      get
      {
        return this.m_MotionType;
      }
    }

    override public string ToString()
    {
      return this.m_MotionType.ToString();
    }

    private MotionType m_MotionType;

  }
}

/*
 * Holds a rotation as an angle, a point and an axis vector. The values are fixed by the
 * constructor and exposed through read-only properties, so an instance never changes after it is
 * built.
 */
using ABB.Robotics.Math;

namespace ValleTia.ElementToolControls
{
  public class PathRotationInfo
  {
    private double m_rotationAngle;
    private Vector3 m_rotationPoint;
    private Vector3 m_axisVector;
    public PathRotationInfo(double rotationAngle, Vector3 rotationPoint, Vector3 axisVector)
    {
      m_rotationAngle = rotationAngle;
      m_rotationPoint = rotationPoint;
      m_axisVector = axisVector;
    }
    public double RotationAngle
    {
      get
      {
        return m_rotationAngle;
      }
    }
    public Vector3 RotationPoint
    {
      get
      {
        return m_rotationPoint;
      }
    }
    public Vector3 AxisVector
    {
      get
      {
        return m_axisVector;
      }
    }
  }
}

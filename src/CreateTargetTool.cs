/*
 * Declares a tool that adds nothing to InsertMoveInstructionTool: its one constructor only calls
 * the base constructor, so all behaviour comes from the base type.
 */
using ABB.Robotics.RobotStudio.Stations;
using ABB.Robotics.RobotStudio.Stations.Forms;
using System.Windows.Forms;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.UI;
using ABB.Robotics.Math;
using ABB.Robotics.RobotStudio.Environment;

namespace ValleTia.ElementToolControls
{
  public class CreateTargetTool : InsertMoveInstructionTool
  {

    public CreateTargetTool()
      : base()
    { }
  }
}

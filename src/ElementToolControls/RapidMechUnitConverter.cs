using System.Linq;
using ABB.Robotics.RobotStudio.Stations;

namespace ValleTia.ElementToolControls
{
    /// <summary>Offers no unit (empty) and the mechanical units of the task's controller.</summary>
    public class RapidMechUnitConverter : TaskStringConverter
    {
        protected override string[] GetChoices(RsTask task)
        {
            RsIrc5Controller controller = task.Parent as RsIrc5Controller;
            return new[] { string.Empty }.Concat(controller == null ? new string[0] : controller.MechanicalUnits.Select(u => u.Name)).ToArray();
        }
    }
}

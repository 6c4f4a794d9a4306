// Stand-in of the host SDK: the task frame of a controller task (in station world).
using ABB.Robotics.Math;

namespace ABB.Robotics.RobotStudio.Stations
{
    public partial class RsTask
    {
        private Matrix4 _frame = Matrix4.Identity;

        /// <summary>The task frame in the station's world.</summary>
        public Matrix4 Frame
        {
            get { return _frame; }
            set { _frame = value; RaiseChanged(this, ProjectObjectChangeType.Modify); }
        }
    }
}

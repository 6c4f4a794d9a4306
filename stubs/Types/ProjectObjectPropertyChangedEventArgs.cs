// Stand-in of the host SDK: the event data of a property change announced by an object (such as a
// task's active tool).
using System;

namespace ABB.Robotics.RobotStudio
{
    public partial class ProjectObjectPropertyChangedEventArgs : EventArgs
    {
    }

    public delegate void ProjectObjectPropertyChangedEventHandler(object sender, ProjectObjectPropertyChangedEventArgs e);
}

// Stand-in for the host SDK: the test for a key among an object's attributes.
using System.Collections.Generic;

namespace ABB.Robotics.RobotStudio
{
    public static partial class ProjectObjectAttributeExtensions
    {
        public static bool ContainsAttributeKey(this Dictionary<string, object> attributes, string key) => attributes.ContainsKey(key);
    }
}

// Stand-in of the host's virtual controller manager: keeps each controller's configuration data.
using System;
using System.Collections.Generic;
using ABB.Robotics.RobotStudio.Stations;

namespace RobotStudio.Services.Controller
{
    public static partial class VcManager
    {
        private static readonly Dictionary<RsIrc5Controller, VcConfigurationData> _configs = new Dictionary<RsIrc5Controller, VcConfigurationData>();

        /// <summary>The configuration of the controller's system (the same object on every call).</summary>
        public static VcConfigurationData GetConfigData(RsIrc5Controller controller)
        {
            if (controller == null) throw new ArgumentNullException(nameof(controller));
            if (!_configs.TryGetValue(controller, out VcConfigurationData data))
                _configs[controller] = data = new VcConfigurationData();
            return data;
        }
    }
}

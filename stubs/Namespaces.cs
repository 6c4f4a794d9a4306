// Stand-in for the host SDK: namespaces the plug-in imports whose types it does not use here.
namespace ABB.Forms { internal class NamespaceMarker { } }
namespace ABB.Robotics.RobotStudio.UI { internal class NamespaceMarker { } }
namespace ABB.Robotics.RobotStudio.UI.Forms { internal class NamespaceMarker { } }
namespace ABB.Robotics.RobotStudio.Project { internal class NamespaceMarker { } }
namespace ABB.Robotics.RobotStudio.Diagnostics { internal class NamespaceMarker { } }
namespace RobotStudio.API.Internal { internal class NamespaceMarker { } }
namespace RobotStudio.Services.Controller { public partial class VcConfigurationData { } }

// Stand-in: namespaces that the game's files import and use nothing from (Unity's EventSystems and
// SocialPlatforms, the FacebookHelper and PE plug-ins, VoxelBusters' demo UI). A namespace exists in an
// assembly only through a type, so each holds one empty marker.
namespace UnityEngine.EventSystems { internal static class NamespaceMarker { } }
namespace UnityEngine.SocialPlatforms { internal static class NamespaceMarker { } }
namespace FacebookHelper { internal static class NamespaceMarker { } }
namespace PE { internal static class NamespaceMarker { } }
namespace VoxelBusters.NativePlugins.DemoUtility.UI { internal static class NamespaceMarker { } }

// Stand-in for engine namespaces that src/ imports but takes no type from; a namespace exists in
// the assembly only when a type is declared in it, so each holds one internal anchor.
namespace UnityEngine.Experimental.Rendering.Universal { internal static class NamespaceAnchor { } }
namespace UnityEngine.U2D { internal static class NamespaceAnchor { } }
namespace UnityEngine.Playables { internal static class NamespaceAnchor { } }
namespace UnityEngine.SocialPlatforms { internal static class NamespaceAnchor { } }
namespace UnityEngine.SocialPlatforms.Impl { internal static class NamespaceAnchor { } }
namespace UnityEngine.Animations { internal static class NamespaceAnchor { } }
namespace Unity.Mathematics { internal static class NamespaceAnchor { } }

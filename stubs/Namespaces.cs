// Stand-in for Steamworks.NET, Unity Analytics and ProBuilder's mesh operations: only their namespaces are imported (a namespace is only seen through a type).
namespace Steamworks { class SteamworksNamespace { } }
namespace UnityEngine.Analytics { class AnalyticsNamespace { } }
namespace ProBuilder2.MeshOperations { class MeshOperationsNamespace { } }

// Stand-in for UnityEngine.Networking (Unity engine absent): imported by game files, nothing used from it.
namespace UnityEngine.Networking
{
    internal static class NamespaceMarker
    {
    }
}

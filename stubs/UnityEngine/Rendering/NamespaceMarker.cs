// Stand-in for UnityEngine.Rendering (Unity engine absent): imported by game files, nothing used from it.
namespace UnityEngine.Rendering
{
    internal static class NamespaceMarker
    {
    }
}

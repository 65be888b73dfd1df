// Stand-in for outside namespaces that game files import without using any of their types: one marker type each.
namespace DilmerGames.Core.Singletons
{
    internal static class NamespaceMarker
    {
    }
}

namespace ADTimer
{
    internal static class NamespaceMarker
    {
    }
}

namespace Cysafen.Abstractions
{
    internal static class NamespaceMarker
    {
    }
}

namespace Client.Abstractions
{
    internal static class NamespaceMarker
    {
    }
}

namespace Lobby.ObjectProviders
{
    internal static class NamespaceMarker
    {
    }
}

namespace HashTable
{
    internal static class NamespaceMarker
    {
    }
}

namespace System.EnumExtensions
{
    internal static class NamespaceMarker
    {
    }
}

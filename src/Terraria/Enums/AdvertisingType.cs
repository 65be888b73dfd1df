/*
 * Names the advertising back ends to choose from, with None first.
 */
namespace Terraria.Enums
{
    public enum AdvertisingType
    {
        None,
        Editor,
        Appodeal,
        AdMob
    }
}

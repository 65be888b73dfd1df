/*
 * Five hand gestures: four swipe directions and a click.
 */
namespace WELDAZO.Terraria.Client.Tutorial
{
    public enum HandAnimationType
    {
        SwipeRight,
        SwipeLeft,
        SwipeTop,
        SwipeBottom,
        Click
    }
}

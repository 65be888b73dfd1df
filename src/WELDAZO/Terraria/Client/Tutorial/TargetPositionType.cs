/*
 * Two target modes: a single Point or an Area.
 */
namespace WELDAZO.Terraria.Client.Tutorial
{
    public enum TargetPositionType
    {
        Point,
        Area
    }
}

/*
 * Four phases of the day cycle; Day is the zero default.
 */
namespace WELDAZO.Terraria.Light
{
    public enum DayNightInterval
    {
        Day,
        Night,
        Dawn,
        Dusk
    }
}

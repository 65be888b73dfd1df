namespace Terraria.Enums
{
    /// <summary>
    /// Enumerates the clone identifiers; RealmCraft is zero, the default value.
    /// </summary>
    public enum CloneId { RealmCraft, DinoCraft, AlienCraft, JurassicCraft, AdventureCraft, RoboCraft, RaptorCraft, PrimalCraft }
}

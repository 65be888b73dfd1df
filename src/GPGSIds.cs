/// <summary>
/// Achievement identifiers as string constants, one per achievement, so callers refer to a named
/// field instead of repeating the literal text.
/// </summary>
public static class GPGSIds
{
    /// <summary>
    /// Being const, each value is copied into calling code at compile time, so code using these
    /// fields sees a changed value only after it is rebuilt.
    /// </summary>
    public const string achievement_digger = "ACHIEVEMENT_ID_DIGGER";
    public const string achievement_champion = "ACHIEVEMENT_ID_CHAMPION";
    public const string achievement_crafting_master = "ACHIEVEMENT_ID_CRAFTING_MASTER";
    public const string achievement_bones_and_arrows = "ACHIEVEMENT_ID_BONES_AND_ARROWS";
    public const string achievement_you_are_worthy_to_weild = "ACHIEVEMENT_ID_YOU_ARE_WORTHY_TO_WEILD";
    public const string achievement_from_dusk_till_dawn = "ACHIEVEMENT_ID_FROM_DUSK_TILL_DAWN";
    public const string achievement_jelly_lover = "ACHIEVEMENT_ID_JELLY_LOVER";
    public const string achievement_dragon_slayer = "ACHIEVEMENT_ID_DRAGON_SLAYER";
    public const string achievement_slimest_of_them_all = "ACHIEVEMENT_ID_SLIMEST_OF_THEM_ALL";
    public const string achievement_woodcutter = "ACHIEVEMENT_ID_WOODCUTTER";
    public const string achievement_road_to_hell = "ACHIEVEMENT_ID_ROAD_TO_HELL";
    public const string achievement_its_mega_zombie_carl = "ACHIEVEMENT_ID_ITS_MEGA_ZOMBIE_CARL";
    public const string achievement_treasure_hunter = "ACHIEVEMENT_ID_TREASURE_HUNTER";
    public const string achievement_complete_outfit = "ACHIEVEMENT_ID_COMPLETE_OUTFIT";
    public const string achievement_the_exorcist = "ACHIEVEMENT_ID_THE_EXORCIST";
    public const string achievement_maximized = "ACHIEVEMENT_ID_MAXIMIZED";
    public const string achievement_crystal_seeker = "ACHIEVEMENT_ID_CRYSTAL_SEEKER";
    public const string achievement_miner = "ACHIEVEMENT_ID_MINER";
    public const string achievement_from_novice_to_expert = "ACHIEVEMENT_ID_FROM_NOVICE_TO_EXPERT";
    public const string achievement_obsessed_with_armor = "ACHIEVEMENT_ID_OBSESSED_WITH_ARMOR";
    /// <summary>
    /// Every value is its field name in upper case with ID inserted after ACHIEVEMENT, e.g.
    /// achievement_miner maps to ACHIEVEMENT_ID_MINER.
    /// </summary>
    public const string achievement_blacksmith = "ACHIEVEMENT_ID_BLACKSMITH";

}

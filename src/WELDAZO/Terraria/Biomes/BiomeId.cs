/*
 * Biomes that BiomeSet.GetBiome can report for the player's position.
 */
namespace WELDAZO.Terraria.Biomes
{
    public enum BiomeId
    {
        Forest,
        Jungle,
        Desert,
        Ocean,
        Snow,
        Dungeon,
        Hell
    }
}

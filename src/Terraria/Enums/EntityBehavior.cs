/*
 * Classifies entities by behavior; IWorld.GetNearbyEntities takes a list of these values.
 */
namespace Terraria.Enums
{
    public enum EntityBehavior
    {
        Undefined,
        Peaceful,
        Hostile,
        NPC,
        Boss,
        Player,
        Item,
        Projectile
    }
}

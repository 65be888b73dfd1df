/*
 * Particle effect kinds; None is the zero value, and IlluminationManager shows and hides
 * OreSparkles at ore positions.
 */
namespace WELDAZO.Terraria.Client.Particles
{
    public enum ParticleType
    {
        None,
        TileHit,
        OreSparkles,
        TorchStaticLight,
        CampfireStaticLight,
        ShiningFlower,
        Rain,
        Snow,
        SandStorm,
        Recall,
        OnFire,
        RayHit,
        FireBall,
        FireBallImp,
        FireBolt,
        IceBolt,
        PoisonArrow,
        PoisonBolt,
        WyvernBomb
    }
}

/*
 * Plain data for an entity's behaviour: idle, roam and panic durations in ticks, whether it may
 * panic, and a flying amplitude.
 */
using Terraria.Enums;
using Utilities;

namespace WELDAZO.Terraria.Entities.Settings
{
    public class BehaviourSettings
    {
        public EntityBehavior Behavior;
        public Vector2i IdleTickDurationRange;
        public Vector2i RoamTickDurationRange;
        public int PanicTickDuration;
        public bool CanPanic;
        public float FlyingAmplitude;
    }
}

/*
 * A flying hostile that gives off light with fixed intensity 1 and radius 5.
 */
using UnityEngine;

namespace WELDAZO.Terraria.Entities
{
    public class Wisp : HostileFlyingEntity
    {
        public override float LightIntensity => 1;
        public override float LightRadius => 5;
    }
}

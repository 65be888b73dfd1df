/*
 * Settings for a single-cell decoration. It does not collide for movement but does collide for
 * building, is transparent, needs a collider beneath it, is placed in the non-colliders submesh
 * and builds its loot from a null item array.
 */
namespace WELDAZO.Terraria.Tiles
{
    using global::Terraria.Enums;
    using Client.Sound;
    using Mesh;
    using Loot;

    public class SmallStalagmitesTileSettings : TileSettings
    {
        public override bool IsCollider => false;

        public override bool IsColliderForBuild => true;

        public override bool IsTransparent => true;

        public override UnityEngine.Color32 Color => new UnityEngine.Color32(255, 0, 255, 0);

        public override bool NeedColliderUnder => true;

        /// <summary>
        /// CanLevitate is set to false only on the small variants. The large ones derive from
        /// BigTileSettings and keep the base value.
        /// </summary>
        public override bool CanLevitate => false;

        /// <summary>
        /// The Bottom pivot is the only override that differs from the small stalactite settings.
        /// </summary>
        public override Pivot Pivot => Pivot.Bottom;

        public override SoundType SoundDuringDigging => SoundType.DigStone;

        public override BuildManagerType BuildManagerType => BuildManagerType.Regular;

        public override Submesh Submesh => Submesh.NonColliders;

        protected override LootData Loot => new LootData(null);
    }
}

/*
 * Herb-like plants are non-solid, transparent, bottom-pivoted tiles drawn in the non-collider
 * submesh; they break from a swing attack and glow by default. HerbTileSettings holds the shared
 * values and the placement rule, and each subclass changes only whether it emits light, its build
 * manager or its brightness pair. CanBuild decides placement: it allows a plant only in an empty,
 * lava-free cell that sits on dirt, mud or a grass tile, and reports the single cell it would
 * replace.
 */
using System.Collections.Generic;
using WELDAZO.Terraria.Client;
using WELDAZO.Terraria.Client.Sound;
using WELDAZO.Terraria.Loot;
using WELDAZO.Terraria.Mesh;
using WELDAZO.Terraria.WorldDatas;
using Terraria.Enums;
using UnityEngine;
using Utilities;

namespace WELDAZO.Terraria.Tiles
{
    public class BlinkrootTileSettings : HerbTileSettings
    {
        public BlinkrootTileSettings()
        {
        }

        /// <summary>
        /// This keeps the base brightness pair; the only change from a plain herb is that placement
        /// goes through the ShiningFlower build manager.
        /// </summary>
        public override BuildManagerType BuildManagerType => BuildManagerType.ShiningFlower;

        public override float BrightnessLow => 0f;

        public override float BrightnessHigh => 100f;
    }

    public class DaybloomTileSettings : HerbTileSettings
    {
        public DaybloomTileSettings()
        {
        }

        /// <summary>
        /// This turns off the light emission that HerbTileSettings enables.
        /// </summary>
        public override bool IsLightSource => false;
    }

    public class FireblossomTileSettings : HerbTileSettings
    {
        public FireblossomTileSettings()
        {
        }

        public override BuildManagerType BuildManagerType => BuildManagerType.ShiningFlower;

        /// <summary>
        /// Low and high are both 70, so the pair has no spread, unlike the base range of 0 to 100.
        /// </summary>
        public override float BrightnessLow => 70f;

        public override float BrightnessHigh => 70f;
    }

    public class FlowerTileSettings : HerbTileSettings
    {
        public FlowerTileSettings()
        {
        }

        public override bool IsLightSource => false;
    }

    public class HerbTileSettings : TileSettings
    {
        public HerbTileSettings()
        {
        }

        public override bool IsCollider => false;

        public override bool IsTransparent => true;

        public override bool IsColliderForBuild => false;

        public override bool CanLevitate => false;

        /// <summary>
        /// Every herb emits light unless a subclass turns it off, as Daybloom, Flower, JungleGrass
        /// and JungleRose do.
        /// </summary>
        public override bool IsLightSource => true;

        public override SoundType SoundDuringDigging => SoundType.DigGrass;

        public override Color32 Color => new Color32(27, 197, 109, 0);

        public override float BrightnessLow => 0f;

        public override float BrightnessHigh => 100f;

        public override bool DestroyBySwingAttack => true;

        public override BuildManagerType BuildManagerType => BuildManagerType.Regular;

        public override Pivot Pivot => Pivot.Bottom;

        public override Submesh Submesh => Submesh.NonColliders;

        public override bool CanBuild(Vector2i worldPos, ItemId itemId, MoveDirection faceDirection, ChunkletLayer layer, IWorld world, out TileData[] oldBlocks, out Dictionary<Vector2i, ItemId> buildCandidates, out List<Vector2i> ground)
        {
            // The three out values are set before any check, so a rejected call returns empty
            // buildCandidates and ground and a null oldBlocks.
            buildCandidates = new Dictionary<Vector2i, ItemId>();
            oldBlocks = null;
            ground = new List<Vector2i>();
            var source = world.GetTileData(worldPos);

            // Any cell that is not Air, or that holds lava, is rejected, so a plant never replaces
            // another tile.
            if (source.TileId != ItemId.Air || source.ContainsLava())
            {
                return false;
            }

            var under = world.GetTileData(worldPos + Vector2i.Down);

            // The tile one step below must be Dirt, Mud or an id that IsGrassTile accepts; for
            // example, a herb above stone returns false here.
            if (under.TileId != ItemId.Dirt && under.TileId != ItemId.Mud && !under.TileId.IsGrassTile())
            {
                return false;
            }

            // Success yields exactly one candidate, worldPos mapped to the requested item, with
            // the replaced air cell as the only old block.
            buildCandidates.Add(worldPos, itemId);
            oldBlocks = new TileData[] { source };
            return true;
        }
    }

    public class JungleGrassTileSettings : HerbTileSettings
    {
        public JungleGrassTileSettings()
        {
        }

        public override bool IsLightSource => false;
    }

    public class JungleRoseTileSettings : HerbTileSettings
    {
        public JungleRoseTileSettings()
        {
        }

        public override bool IsLightSource => false;
    }

    public class MoonglowTileSettings : HerbTileSettings
    {
        public MoonglowTileSettings()
        {
        }

        public override BuildManagerType BuildManagerType => BuildManagerType.ShiningFlower;

        public override float BrightnessLow => 30f;

        public override float BrightnessHigh => 30f;
    }

    public class ShiverthornTileSettings : HerbTileSettings
    {
        public ShiverthornTileSettings()
        {
        }

        public override BuildManagerType BuildManagerType => BuildManagerType.ShiningFlower;

        public override float BrightnessLow => 75f;

        public override float BrightnessHigh => 75f;
    }
}

/*
 * Carries out one explosion: it may destroy tiles in a disk around the point, then damages living
 * creatures nearby, with damage falling off by distance. Activate marks the controller busy, and
 * Explosion clears the flag when it finishes, which lets ExplosionManager reuse it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Terraria.Enums;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Helpers;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.Tiles;
using WELDAZO.Terraria.WorldDatas;
using UnityEngine;
using Utilities;

namespace WELDAZO.Terraria.Explosion
{
    public class ExplosionController
    {
        private const int DefaultRadius = 3;
        private const float Force = 10f;

        /// <summary>
        /// Every EntityBehavior value, so nearby entities of all behaviours are candidates.
        /// </summary>
        private static readonly List<EntityBehavior> Behaviors =
            Enum.GetValues(typeof(EntityBehavior)).Cast<EntityBehavior>().ToList();

        private readonly IMainInstance _mainInstance;

        public ExplosionController(IMainInstance mainInstance)
        {
            _mainInstance = mainInstance;
        }

        public bool IsActive { get; private set; }

        public void Activate()
        {
            IsActive = true;
        }

        public void Explosion(Vector2 position, int explosionDamage, bool destroyBlocks, int radius = DefaultRadius,
            IPlayer attacker = null)
        {
            if (destroyBlocks)
            {
                DestroyBlocks(position.ToV2i(), radius, attacker);
            }

            IChunk chunk = _mainInstance.World.GetChunk(position.ToV2i());
            // Candidates are entities and players near the chunk that holds the point; the exact
            // radius check is done in the loop below.
            IEnumerable<ILivingCreature> creatures = _mainInstance.World.GetNearbyEntities(chunk, Behaviors)
                .Concat(_mainInstance.World.GetNearbyPlayers(chunk)).ToList();
            foreach (ILivingCreature creature in creatures)
            {
                Vector2 direction = (Vector2) creature.Bounds.center - position;
                float distance = direction.magnitude;
                // A creature is skipped if its bounds centre lies beyond the radius or if it is
                // already dead.
                if (distance > radius || !creature.StatsController.IsAlive)
                {
                    continue;
                }

                // Damage falls linearly with distance but stays above zero inside the radius. With
                // damage 100 and radius 3, a creature takes 100 at distance 0, 62.5 at distance
                // 1.5 and 25 at distance 3.
                float damage = explosionDamage * (1f - distance / (radius + 1));
                // The direction points from the explosion to the creature, and the knockback force
                // is always 10.
                creature.ReceiveDamage(attacker, direction, DamageType.Blast, damage, Force);
            }

            IsActive = false;
        }

        private void DestroyBlocks(Vector2i center, int radius, IPlayer attacker)
        {
            for (int x = -radius; x <= radius; x++)
            {
                for (int y = -radius; y <= radius; y++)
                {
                    // The loop scans the square around center but acts only on cells within the
                    // circular radius, skipping air and void.
                    float distance = Mathf.Sqrt(x * x + y * y);
                    var worldPos = new Vector2i(center.x + x, center.y + y);
                    TileData tile = _mainInstance.World.GetTileData(worldPos);
                    if (distance > radius || tile.TileId == ItemId.Air || tile.TileId == ItemId.Void)
                    {
                        continue;
                    }

                    TileSettings settings = tile.TileSettings(ChunkletLayer.Main);
                    // A tile breaks only if it is destroyable and its blast resistance is below
                    // radius - distance; for example, with radius 3 at distance 1, tiles with
                    // resistance under 2 break.
                    if (settings.IsDestroyable && settings.BlastResistance < radius - distance)
                    {
                        _mainInstance.BuildManager.Destroy(attacker, true, worldPos, true, true);
                    }
                }
            }
        }
    }
}

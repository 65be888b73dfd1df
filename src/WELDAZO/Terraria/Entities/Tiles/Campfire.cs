/*
 * A campfire tile entity at a fixed world position. While it burns it allows healing inside a box
 * centred on it, and one player at a time can lock it for interaction. Init subscribes to the
 * world's liquid changes, and water near the fire puts it out. Dispose unsubscribes and also
 * extinguishes the fire. Extinguishing sets IsBurning to false at once but queues the particle
 * hide, Changed and OnExtinguish onto the main thread.
 */
using System;
using System.Collections.Generic;
using Terraria.Enums;
using WELDAZO.Terraria.Client.Particles;
using WELDAZO.Terraria.Helpers;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.Tiles;
using WELDAZO.Terraria.WorldDatas;
using UnityEngine;
using Utilities;

namespace WELDAZO.Terraria.Entities.Tiles
{
    public class Campfire : ITileEntity
    {
        /// <summary>
        /// Full size of the healing box; Bounds centres it on WorldPos, so it reaches 30 units left
        /// and right and 17 up and down.
        /// </summary>
        private static readonly Vector3 HealingAreaSize = new Vector3(60, 34, 1);

        public event Action<List<Vector2i>> Changed = p => { };
        public event Action<Campfire> OnBurn = c => { };
        public event Action<Campfire> OnExtinguish = c => { };

        private IMainInstance _mainInstance;
        private bool _lock;

        public Campfire(Vector2i worldPos, bool isBurning)
        {
            WorldPos = worldPos;
            IsBurning = isBurning;
        }

        public Vector2i WorldPos { get; }

        public ItemId ItemId => ItemId.Campfire;

        public IPlayer InteractPlayer { get; private set; }

        public bool IsBurning { get; private set; }

        public Bounds Bounds => new Bounds(WorldPos.ToV3(), HealingAreaSize);

        public void Init(IMainInstance mainInstance, bool placed)
        {
            _mainInstance = mainInstance;
            // Removing the handler before adding it keeps a repeated Init from subscribing twice.
            _mainInstance.World.LiquidTileChanged -= OnLiquidTileChanged;
            _mainInstance.World.LiquidTileChanged += OnLiquidTileChanged;

            // The light and OnBurn are raised only for a placed, burning fire.
            if (placed && IsBurning)
            {
                _mainInstance.ParticleManager.Show(WorldPos.ToV2(), ParticleType.CampfireStaticLight);
                OnBurn(this);
            }
        }

        public bool CanHealingAtPosition(Vector2i pos)
        {
            return IsBurning && Bounds.Contains(pos.ToV3());
        }

        public bool Lock(IPlayer player)
        {
            // A second Lock fails until UnLock is called.
            if (_lock) return false;

            InteractPlayer = player;
            // The assignment yields true, so a successful lock returns true.
            return _lock = true;
        }

        public bool UnLock()
        {
            // UnLock clears the lock no matter which player holds it.
            _lock = false;
            InteractPlayer = null;
            return true;
        }

        public void Dispose()
        {
            // Without Init there is no world subscription to remove and no world to use.
            if (_mainInstance == null)
            {
                return;
            }

            _mainInstance.World.LiquidTileChanged -= OnLiquidTileChanged;
            if (IsBurning)
            {
                Extinguish();
            }
        }

        private void Extinguish()
        {
            IsBurning = false;
            // The particle, Changed and OnExtinguish work is queued with MainThread priority,
            // while IsBurning has already changed.
            global::Terraria.ThreadPool.ThreadProcessor.Instance.AddTask(() =>
            {
                _mainInstance.ParticleManager.Hide(WorldPos.ToV2(), ParticleType.CampfireStaticLight);
                Changed(new List<Vector2i> { WorldPos });
                OnExtinguish(this);
            }, global::Utilities.ThreadPool.Priority.MainThread);
        }

        private void OnLiquidTileChanged(IChunk chunk, List<Vector2i> positions, List<TileData> oldDatas, List<TileData> newDatas,
            List<ChunkletLayer> layers)
        {
            if (!IsBurning) return;

            for (int i = 0; i < positions.Count; i++)
            {
                var offset = positions[i] - WorldPos;
                // positions and newDatas are read by the same index. Water counts when it lies
                // within 2 tiles horizontally and has a y offset of 0 or 1; for example, offset
                // (2, 1) puts the fire out, while (3, 0) and (0, -1) do not.
                if (Mathf.Abs(offset.x) <= 2 && offset.y >= 0 && offset.y <= 1 && newDatas[i].ContainsWater())
                {
                    Extinguish();
                    // Returning after the first match means Extinguish runs once per change batch.
                    return;
                }
            }
        }
    }
}

/*
 * Shows, tracks and retires pooled particle effects placed at world positions. ParticleManager
 * listens to the world: when special blocks are added, it queues main-thread tasks that start
 * torch, flower or burning-campfire particles, and when a chunklet is deactivated, it hides the
 * block particles inside it. Each effect is a ParticleController wrapping a view taken from the
 * pool manager. A positive duration counts down on the game tick and ends in Hide, which raises
 * PlayFinished so the manager drops and disposes the controller. Tile-hit bursts use a subclass
 * that is never added to the list and disposes its own view when its particles stop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Terraria.Enums;
using Terraria.Structs;
using Terraria.ThreadPool;
using WELDAZO.Terraria.Helpers;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.Tiles;
using UnityEngine;
using Utilities;
using Utilities.ThreadPool;


namespace WELDAZO.Terraria.Client.Particles
{
    public class ParticleController
    {
        protected readonly IMainInstance Container;
        protected readonly ParticlesGO View;
        /// <summary>
        /// Delayed clear started by Hide; Dispose stops it if it is still running.
        /// </summary>
        private Task _clearTask;

        public ParticleController(IMainInstance container, ParticleType particleType)
        {
            Container = container;
            ParticleType = particleType;
            View = Container.PoolManager.GetParticles(particleType);
        }

        public ParticleType ParticleType { get; }
        public Vector2i WorldPos { get; private set; }

        public bool IsActive { get; private set; }

        public event Action<ParticleController> PlayFinished = s => { };

        public float Duration { get; private set; }

        /// <summary>
        /// Positions the view. Only a positive duration starts the tick countdown and shows the
        /// effect; with zero, the caller must call Show, and the effect lasts until Hide or
        /// Dispose.
        /// </summary>
        public void Init(Vector2i worldPos, Vector2 placeWorldPos, float duration = 0f)
        {
            WorldPos = worldPos;

            View.transform.position = placeWorldPos;

            if (duration > 0)
            {
                Duration = duration;
                if (duration > 0f)
                {
                    Container.UnityEvents.OnTick += OnTicked;
                }
                Show();
            }
        }

        public void Show()
        {
            IsActive = true;
            View.SetActive(true);
        }

        public void Hide()
        {
            IsActive = false;
            View.SetActive(false);
            // Clears the view half a second later, unless Show has made the controller active
            // again in the meantime.
            _clearTask = new Task(ClearParticleRoutine, true);
            // ParticleManager's handler disposes the controller within this call.
            PlayFinished(this);
        }

        public void Move(Vector2 placeWorldPos)
        {
            // WorldPos follows the move so that ParticleManager.Hide, which finds controllers by
            // cell, still finds this one.
            WorldPos = placeWorldPos.ToV2i();
            View.transform.position = placeWorldPos;
        }

        public void Dispose()
        {
            // Unsubscribing is harmless when Init never subscribed, because removing an absent
            // handler from an event does nothing.
            Container.UnityEvents.OnTick -= OnTicked;
            if (_clearTask != null && _clearTask.Running)
            {
                _clearTask.Stop();
            }

            IsActive = false;
            View.Dispose();
        }

        private void OnTicked(long tick)
        {
            // Duration counts in units of 20 ticks: a duration of 3 reaches zero on the third tick
            // number divisible by 20 after Init.
            if (tick % 20 == 0)
            {
                Duration -= 1f;
            }
            
            // Unsubscribes before Hide so that the countdown cannot fire Hide a second time.
            if (Duration <= 0f)
            {
                Container.UnityEvents.OnTick -= OnTicked;
                Hide();
            }
        }

        private System.Collections.IEnumerator ClearParticleRoutine()
        {
            yield return new WaitForSeconds(0.5f);
            if (IsActive)
            {
                yield break;
            }
            View.Clear(true);
        }
    }
    
    public class ParticleManager : MonoBehaviour
    {
        /// <summary>
        /// Controllers created by Show, kept until PlayFinished or game ejection; tile-hit
        /// controllers are never added.
        /// </summary>
        private readonly List<ParticleController> _particlesActive = new List<ParticleController>();
        private IMainInstance _mainInstance;


        /// <summary>
        /// The three subscriptions made here are removed again in OnGameEjected.
        /// </summary>
        public void Init(IMainInstance container)
        {
            _mainInstance = container;
            _mainInstance.GameEjected += OnGameEjected;
            _mainInstance.World.ChunkletActivated += OnChunkletActivated;
            _mainInstance.World.SpecialBlocksAdded += OnSpecialBlocksAdded;
        }

        /// <summary>
        /// With the default duration of 0, the effect never times out and stays until Hide is
        /// called at its cell or the game is ejected.
        /// </summary>
        public ParticleController Show(Vector2 worldPosition, ParticleType type, float duration = 0f)
        {
            var controller = new ParticleController(_mainInstance, type);
            
            controller.Init(worldPosition.ToV2i(), worldPosition, duration);
            controller.PlayFinished += OnPlayFinished;
            _particlesActive.Add(controller);
            controller.Show();

            return controller;
        }

        public void Move(Vector2 worldPosition, ParticleController particle)
        {
            if (particle == null)
            {
                return;
            }
            
            particle.Move(worldPosition);
        }

        public void ShowTileHit(Vector2 worldPosition, TileData tileData, ChunkletLayer layer)
        {
            // Not added to _particlesActive; this controller disposes its own view when its
            // particle system stops.
            var controller = new TileHitParticleController(_mainInstance, ParticleType.TileHit);
            controller.Init(worldPosition, tileData, layer);
            controller.Show();
        }

        public void Hide(Vector2 worldPosition, ParticleType type)
        {
            // Deferred to the main thread. The controller is found by its cell, and its Hide
            // raises PlayFinished, which removes it from the list.
            ThreadProcessor.Instance.AddTask(() =>
            {
                var active =
                    _particlesActive.FirstOrDefault(
                        p => p.WorldPos == worldPosition.ToV2i());

                if (active == null)
                {
                    return;
                }

                active.Hide();
            }, Priority.MainThread, null);
        }

        private void OnGameEjected()
        {
            _mainInstance.GameEjected -= OnGameEjected;
            _mainInstance.World.ChunkletActivated -= OnChunkletActivated;
            _mainInstance.World.SpecialBlocksAdded -= OnSpecialBlocksAdded;

            // Dispose does not raise PlayFinished, so the list is not changed while it is being
            // iterated.
            foreach (var particle in _particlesActive)
            {
                particle.Dispose();
            }
            _particlesActive.Clear();
        }

        private void OnSpecialBlocksAdded(List<SpecialBlockData> specialBlockDatas)
        {
            for (var i = 0; i < specialBlockDatas.Count; i++)
            {
                // Copied into a local so that each queued lambda captures its own element rather
                // than the shared loop index.
                var insData = specialBlockDatas[i];
                ThreadProcessor.Instance.AddTask(() =>
                {
                    switch (insData.SpecialBlockType)
                    {
                        case SpecialBlockType.Torch:
                            Show(insData.Position.ToV2(), ParticleType.TorchStaticLight);
                            break;
                        case SpecialBlockType.Flowers:
                            Show(insData.Position.ToV2(), ParticleType.ShiningFlower);
                            break;
                       case SpecialBlockType.Campfire:
                            // A campfire gets light only when its tile entity exists and is
                            // burning; other special block types add no particle.
                            var campfire = _mainInstance.TileEntityManager.CampfireManager.GetEntity(insData.Position) as Terraria.Entities.Tiles.Campfire;
                            if (campfire != null && campfire.IsBurning)
                            {
                                Show(insData.Position.ToV2(), ParticleType.CampfireStaticLight);
                            }
                            break;
                    }
                }, Priority.MainThread, null);
            }
        }

        private void OnChunkletActivated(Vector2i worldPos, bool active)
        {
            // Only deactivation is handled; activation leaves particles untouched.
            if (!active)
            {
                ThreadProcessor.Instance.AddTask(() =>
                {
                    for (var i = _particlesActive.Count - 1; i >= 0; --i)
                    {
                        if (_particlesActive[i].WorldPos.WorldToChunkletPosition() == worldPos &&
                            IsBlockParticle(_particlesActive[i].ParticleType))
                        {
                            // Hide only queues another main-thread task, so the actual removal
                            // happens after this loop ends.
                            Hide(_particlesActive[i].WorldPos.ToV2(), _particlesActive[i].ParticleType);
                        }
                    }
                }, Priority.MainThread, null);
            }
        }

        private void OnPlayFinished(ParticleController controller)
        {
            _particlesActive.Remove(controller);
            controller.PlayFinished -= OnPlayFinished;
            controller.Dispose();
        }

        /// <summary>
        /// These four types are the ones tied to tiles, and they are hidden when their chunklet
        /// deactivates.
        /// </summary>
        private bool IsBlockParticle(ParticleType type)
        {
            return type == ParticleType.OreSparkles ||
                   type == ParticleType.TorchStaticLight ||
                   type == ParticleType.CampfireStaticLight ||
                   type == ParticleType.ShiningFlower;
        }
    }
}

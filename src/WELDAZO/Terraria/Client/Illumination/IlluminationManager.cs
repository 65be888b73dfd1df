/*
 * Feeds the shaders up to 16 point lights each frame, taken from the entities registered as
 * emissive and sorted by distance to the player, and shows sparkle particles at ore tiles. The
 * constructor subscribes to world, update and game-ejected events. Init must supply the player
 * before any lights are sent, and the game-ejected handler removes all three subscriptions and
 * clears the state.
 */
using System.Collections.Generic;
using System.Linq;
using Terraria.Enums;
using Terraria.Structs;
using WELDAZO.Terraria.Client.Particles;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Helpers;
using WELDAZO.Terraria.ServiceLocator;
using UnityEngine;
using Utilities;

namespace WELDAZO.Terraria.Client.Illumination
{
    public class IlluminationManager : IIlluminationManager
    {
        private const int MaxLights = 16;

        private readonly IMainInstance _mainInstance;
        private readonly List<IEntity> _emissiveEntities = new List<IEntity>();
        /// <summary>
        /// Reused each frame; its capacity matches the light cap.
        /// </summary>
        private readonly List<Vector4> _lights = new List<Vector4>(MaxLights);
        private IPlayerClient _player;

        public IlluminationManager(IMainInstance mainInstance)
        {
            _mainInstance = mainInstance;
            _mainInstance.World.SpecialBlocksAdded += OnSpecialBlocksAdded;
            _mainInstance.UnityEvents.OnUpdate += OnUpdated;
            _mainInstance.GameEjected += OnGameEjected;
        }

        public void Init(IPlayerClient player)
        {
            _player = player;
        }

        public void UpdateOres(Vector2i worldPos, bool add)
        {
            if (add)
            {
                // If there is no particle manager, the call is skipped.
                _mainInstance.ParticleManager?.Show(worldPos.ToV2(), ParticleType.OreSparkles);
            }
            else
            {
                _mainInstance.ParticleManager?.Hide(worldPos.ToV2(), ParticleType.OreSparkles);
            }
        }

        public void UpdateEmissiveEntities(IEntity entity, bool add)
        {
            lock (_emissiveEntities)
            {
                // Removing first means a repeated add keeps only one entry, and passing add as
                // false only removes.
                _emissiveEntities.Remove(entity);
                if (add)
                {
                    _emissiveEntities.Add(entity);
                }
            }
        }

        private void OnSpecialBlocksAdded(List<SpecialBlockData> specialBlocks)
        {
            foreach (SpecialBlockData block in specialBlocks)
            {
                // Only ore blocks get sparkles, and this handler only ever shows them.
                if (block.SpecialBlockType == SpecialBlockType.Ore)
                {
                    UpdateOres(block.Position, true);
                }
            }
        }

        private void OnUpdated()
        {
            if (_player == null)
            {
                return;
            }

            Vector2 center = _player.TrPosition;
            List<IEntity> entities;
            lock (_emissiveEntities)
            {
                // The snapshot is taken under the lock and then used outside it. Disposed entities
                // and those with no light radius are dropped, and the rest are ordered nearest
                // first by squared distance, keeping at most 16.
                entities = _emissiveEntities.Where(e => !e.Disposed && e.LightRadius > 0)
                    .OrderBy(e => (e.TrPosition - center).sqrMagnitude).Take(MaxLights).ToList();
            }

            _lights.Clear();
            foreach (IEntity entity in entities)
            {
                // Each light is packed as its x and y position, then its radius, then its
                // intensity.
                _lights.Add(new Vector4(entity.TrPosition.x, entity.TrPosition.y, entity.LightRadius, entity.LightIntensity));
            }

            Shader.SetGlobalFloat("_EmissiveLightsCount", _lights.Count);
            if (_lights.Count > 0)
            {
                // With zero lights, only the count is updated and the previously set array is left
                // as it was.
                Shader.SetGlobalVectorArray("_EmissiveLights", _lights);
            }
        }

        private void OnGameEjected()
        {
            _mainInstance.World.SpecialBlocksAdded -= OnSpecialBlocksAdded;
            _mainInstance.UnityEvents.OnUpdate -= OnUpdated;
            _mainInstance.GameEjected -= OnGameEjected;
            lock (_emissiveEntities)
            {
                _emissiveEntities.Clear();
            }

            _player = null;
        }
    }
}

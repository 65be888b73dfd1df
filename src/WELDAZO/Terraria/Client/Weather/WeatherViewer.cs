/*
 * Shows rain or snow particles above the player and keeps an edge collider for each visible chunk
 * that traces the chunk's surface. Init creates the collider pool and subscribes to weather
 * status. ShowWeather subscribes to world and player events once per activation and builds
 * colliders for all loaded chunks, and HideWeather undoes all of this. Tile, liquid and
 * chunk-creation events queue CalculateCollider with MainThread priority, while player movement,
 * biome changes and camera size changes move, swap or resize the particle emitter. The emitter's
 * height comes from the highest collider point, so colliders must be built before weather is
 * placed. _isActive gates both the event subscriptions and SetWeatherType.
 */
using System.Collections.Generic;
using Terraria.Enums;
using WELDAZO.Terraria.Biomes;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.Tiles;
using WELDAZO.Terraria.WorldDatas;
using UnityEngine;
using Utilities;
using Terraria.ThreadPool;
using Utilities.ThreadPool;

namespace WELDAZO.Terraria.Client.Weather
{
    public class WeatherViewer : MonoBehaviour
    {
        /// <summary>
        /// The current particle instance from the pool; it is null whenever no weather is shown.
        /// </summary>
        private ParticlesGO _weather;
        private WeatherType _weatherType;
        private IPlayerClient _player;
        private bool _isActive;
        /// <summary>
        /// Scratch list that every CalculateCollider call reuses.
        /// </summary>
        private readonly List<Vector2> _points = new List<Vector2>(64);
        private readonly List<WeatherCollider> _colliders = new List<WeatherCollider>();
        /// <summary>
        /// Emitter width and height offset computed in UpdateWeatherSize; _camX keeps its last
        /// value for weather types other than Rain and Snow.
        /// </summary>
        private float _camX;
        private float _camY;

        public void Init(IPlayerClient player)
        {
            InitializeColiders();
            
            _player = player;
            Main.Instance.GameEjected += OnGameEjected;
            Main.Instance.WeatherController.WeatherStatusChanged += OnWeatherStatusChanged;

            if (Main.Instance.WeatherController.WeatherActive)
            {
                // Passing None makes ShowWeather choose the type from the player's biome.
                ShowWeather(WeatherType.None);
            }
        }

        private void InitializeColiders()
        {
            // Creates one collider per visible chunk; CalculateCollider reuses these and never
            // adds more.
            for (int i = 0; i < ChunkletCuller.VisibleChunks; i++)
            {
                var obj = new GameObject("Weather collider");
                var weatherCollider = obj.AddComponent<WeatherCollider>();
                weatherCollider.transform.SetParent(transform, false);
                _colliders.Add(weatherCollider);
            }
        }

        private void BuildWorld()
        {
            foreach (var chunk in Main.Instance.World.Chunks)
            {
                CalculateCollider(chunk);
            }
        }

        private void OnGameEjected()
        {
            HideWeather();
        }

        private void OnWeatherStatusChanged(bool active, WeatherType type)
        {
            if (active)
            {
                ShowWeather(type);
            }
            else
            {
                HideWeather();
            }
        }

        private void ShowWeather(WeatherType type)
        {
            if (!_isActive)
            {
                _isActive = true;
                // Handlers are added only on the switch from inactive to active, so repeated
                // ShowWeather calls don't add duplicates.
                Main.Instance.World.TileChanged += OnTileChaged;
                Main.Instance.World.LiquidTileChanged += OnTileChaged;
                Main.Instance.World.ChunkCreated += OnChunkCreated;
                _player.WorldPositionChanhged += OnPlayerPositionChanged;
                _player.BiomeChanged += OnBiomeChanged;
                _player.CameraController.CamSizeChanged += OnCamSizeChanged;
                _player.Teleported += OnPlayerTeleported;
                BuildWorld();
            }

            // Runs after BuildWorld so that GetMaxHeight sees the freshly built colliders.
            SetWeatherType(type == WeatherType.None ? GetWeatherType() : type);
        }

        private void OnTileChaged(IChunk chunk, List<Vector2i> positions, List<TileData> oldTiles, List<TileData> newTiles, List<ChunkletLayer> layers)
        {
            ThreadProcessor.Instance.AddTask(() =>
            {
                CalculateCollider(chunk);
            }, Priority.MainThread);
        }

        private void HideWeather()
        {
            // Removing handlers that were never added has no effect, so this is also valid when
            // GameEjected fires while no weather is shown.
            _isActive = false;
            _weatherType = WeatherType.None;
            Main.Instance.SoundController.SetWeatherSound(WeatherType.None, null);
            Main.Instance.World.TileChanged -= OnTileChaged;
            Main.Instance.World.LiquidTileChanged -= OnTileChaged;
            Main.Instance.World.ChunkCreated -= OnChunkCreated;
            _player.WorldPositionChanhged -= OnPlayerPositionChanged;
            _player.BiomeChanged -= OnBiomeChanged;
            _player.CameraController.CamSizeChanged -= OnCamSizeChanged;
            _player.Teleported -= OnPlayerTeleported;

            for (int i = 0; i < _colliders.Count; i++)
            {
                _colliders[i].Disable();
            }
            Hide();
        }

        private void Hide()
        {
            if (_weather != null)
            {
                _weather.Dispose();
                _weather = null;
            }
        }

        private void SetWeatherType(WeatherType weatherType)
        {
            // Returns early when weather is hidden or the type is unchanged, so a biome change
            // within the same weather type keeps the current particles.
            if (!_isActive || _weatherType == weatherType)
            {
                return;
            }
            
            // The old particles are released before new ones are taken from the pool.
            Hide();
            _weatherType = weatherType;

            // The Desert biome ends up here: no particles are created and the weather sound is
            // cleared.
            if (_weatherType == WeatherType.None)
            {
                Main.Instance.SoundController.SetWeatherSound(WeatherType.None, null);
                return;
            }

            _weather = Main.Instance.PoolManager.GetParticles(GetWeatherParticle(_weatherType));
            
            // When the pool returns null, neither sound nor particles start.
            if (_weather != null)
            {
                Main.Instance.SoundController.SetWeatherSound(_weatherType, _weather.transform);
                UpdateWeatherSize();
                // The emitter sits _camY above whichever is higher, the tallest collider point or
                // the player; for example, a surface max of 40, player y 25 and _camY 20 give y
                // 60.
                _weather.transform.position = new Vector3(_player.CurrentPosWorld.x, Mathf.Max(GetMaxHeight() + _camY, _player.CurrentPosWorld.y + _camY));
                _weather.SetActive(true);
            }
        }
        
        private void OnPlayerPositionChanged(IEntity player, Vector2i oldPos, Vector2i newPos)
        {
            if (_weather != null)
            {
                UpdateWeatherSize();
                // x comes from the event's new position, while y uses CurrentPosWorld.
                _weather.transform.position = new Vector3(newPos.x, Mathf.Max(GetMaxHeight() + _camY, _player.CurrentPosWorld.y + _camY));
            }
        }

        private void OnBiomeChanged(BiomeId biomeId)
        {
            SetWeatherType(GetWeatherType());
        }

        private void OnCamSizeChanged()
        {
            if (_weather != null)
            {
                UpdateWeatherSize();
            }
        }

        private void OnChunkCreated(IChunk chunk)
        {
            ThreadProcessor.Instance.AddTask(() =>
            {
                CalculateCollider(chunk);
            }, Priority.MainThread);
        }

        private void OnPlayerTeleported()
        {
            // This only marks colliders inactive; their WorldPos stays, so BuildWorld still finds
            // and refreshes colliders whose chunk is still loaded.
            for (int i = 0; i < _colliders.Count; i++)
            {
                _colliders[i].SetActive(false);
            }
            BuildWorld();
        }

        /// <summary>
        /// Builds a step-shaped outline across the chunk's 32 columns along the top of ground and
        /// liquid. It stores the outline in the collider already holding this chunk or, failing
        /// that, in the first collider whose x matches no loaded chunk. If every collider is bound
        /// to a loaded chunk, the outline is dropped.
        /// </summary>
        private void CalculateCollider(IChunk chunk)
        {
            _points.Clear();
            int maxHeight = 0;
            
            for (int i = 0; i < 32; i++)
            {
                int xPos = chunk.WorldPos.x + i;
                // From the column height, the loop steps up at least once and stops at the first
                // tile without liquid, so yPos ends one above the last liquid tile, or one above
                // the height tile if there is no liquid.
                int yPos = chunk.GetHeight(i);
                TileData lTile;

                do
                {
                    yPos++;
                    lTile = chunk.GetTile(new Vector2i(i, yPos));
                }
                while (lTile.ContainsLiquid);

                // The tile just below supplies a Height that shifts the surface; for example,
                // GetHeight 10, no liquid at 11 and tile 10 with Height 1 give yPos 11 and point y
                // = 11 - 1.5 + 1 = 10.5, and x is the world column minus 0.5.
                float lTileHeight = chunk.GetTile(new Vector2i(i, yPos - 1)).Height;
                Vector2 point = new Vector2(xPos - 0.5f, yPos - 1.5f + lTileHeight);
                // The cast to int truncates, so 10.5 is recorded as 10.
                if (maxHeight < point.y) maxHeight = (int)point.y;

                if (i == 0)
                {
                    if (chunk.LeftNeighbor != null)
                    {
                        for (int j = 0; j < _colliders.Count; j++)
                        {
                            if (_colliders[j].WorldPos == chunk.LeftNeighbor.WorldPos)
                            {
                                // The neighbour's last point is its right edge; if the heights
                                // differ, a point at the neighbour's height is added first, which
                                // makes a vertical step at the chunk boundary.
                                Vector2 pointFromNeighbor = _colliders[j].Points[_colliders[j].Points.Count - 1];
                                if (point.y != pointFromNeighbor.y)
                                {
                                    _points.Add(new Vector2(point.x, pointFromNeighbor.y));
                                }
                                break;
                            }
                        }
                    }
                    _points.Add(point);
                }
                else
                {
                    Vector2 prevPoint = _points[_points.Count - 1];
                    if (point.y != prevPoint.y)
                    {
                        // A height change inserts a corner at the previous height so every edge is
                        // horizontal or vertical; for example, prev y 10.5 and new y 12.5 at x
                        // 70.5 add (70.5, 10.5) and then (70.5, 12.5).
                        _points.Add(new Vector2(point.x, prevPoint.y));
                        _points.Add(point);
                        
                    }

                    if (i + 1 == 32)
                    {
                        // Extends the last column one unit to the right so the outline covers that
                        // column's full width.
                        _points.Add(point + Vector2.right);
                    }
                }
            }

            for (int i = 0; i < _colliders.Count; i++)
            {
                // Prefers the collider already bound to this chunk's WorldPos.
                if (_colliders[i].WorldPos == chunk.WorldPos)
                {
                    _colliders[i].UpdateCollider(chunk.WorldPos, _points, maxHeight);
                    return;
                }
            }

            var chunks = Main.Instance.World.Chunks;
            for (int i = 0; i < _colliders.Count; i++)
            {
                bool ejected = false;
                for (int j = 0; j < chunks.Count; j++)
                {
                    // ejected becomes true when a loaded chunk still uses this collider's x; only
                    // colliders that match no loaded chunk are free for reuse.
                    if (chunks[j].WorldPos.x == _colliders[i].WorldPos.x)
                        ejected = true;
                }

                if (!ejected)
                {
                    _colliders[i].SetActive(true);
                    _colliders[i].UpdateCollider(chunk.WorldPos, _points, maxHeight);
                    return;
                }
            }
        }

        private int GetMaxHeight()
        {
            int height = 0;
            // Takes the highest MaxHeight over all colliders, including inactive ones, and returns
            // 0 when none is positive.
            for (int i = 0; i < _colliders.Count; i++)
            {
                if (height < _colliders[i].MaxHeight)
                    height = _colliders[i].MaxHeight;
            }
            return height;
        }

        private void UpdateWeatherSize()
        {
            if (_weatherType == WeatherType.Rain)
            {
                // Rain width is camera size times ScreenFactor times 2.2, snow uses 1.2; for
                // example, size 10 and factor 1.5 give 33 for rain and 18 for snow.
                _camX = _player.CameraController.CurrentCamSize * _player.CameraController.ScreenFactor * 2.2f;
            }
            else if (_weatherType == WeatherType.Snow)
            {
                _camX = _player.CameraController.CurrentCamSize * _player.CameraController.ScreenFactor * 1.2f;
            }

            // The height offset is the camera size plus 10 and is used when positioning the
            // emitter.
            _camY = _player.CameraController.CurrentCamSize + 10;
            
            // shape is a struct copy from ParticleSystem, but its setters write through to the
            // system.
            var shape = _weather.ParticleSystem.shape;
            shape.scale = new Vector3(_camX, 1, 0);
        }

        private WeatherType GetWeatherType()
        {
            // Desert maps to no weather, Snow to snow and every other biome to rain; Sand can only
            // arrive as a type passed to ShowWeather.
            switch (_player.BiomeId)
            {
                case BiomeId.Desert:
                    return WeatherType.None;
                case BiomeId.Snow:
                    return WeatherType.Snow;
                default:
                    return WeatherType.Rain;
            }
        }

        private Particles.ParticleType GetWeatherParticle(WeatherType type)
        {
            switch (type)
            {
                case WeatherType.Rain:
                    return Particles.ParticleType.Rain;
                case WeatherType.Snow:
                    return Particles.ParticleType.Snow;
                case WeatherType.Sand:
                    return Particles.ParticleType.SandStorm;
                default:
                    return Particles.ParticleType.None;
            }
        }
    }
}

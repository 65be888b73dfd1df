/*
 * A full-screen world map drawn into two point-filtered textures, one for each half of the world's
 * width, split at Size.x / 2. Init starts a coroutine that allocates both textures, fills them
 * black and reports loading-screen progress. It then subscribes to ticks, and every 40th tick
 * renders one visible chunk that still has undrawn chunklets. Show opens the window, places the
 * point icons and renders every pending chunk, then applies the textures once WaitForDraw finds
 * nothing left to draw. _zoomValue controls two things: below _scaleStart it fades the window's
 * images and closes the window at zero, and above it it sets the container's pinch scale. Chunks
 * that are not loaded in the world are deserialized on the thread pool and drawn on the main
 * thread.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using WELDAZO.Terraria.Client.Advertising;
using WELDAZO.Terraria.Entities;
using Terraria.Enums;
using WELDAZO.Terraria.Helpers;
using WELDAZO.Terraria.Light;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.Serialization;
using WELDAZO.Terraria.Tiles;
using WELDAZO.Terraria.WorldDatas;
using UnityEngine;
using UnityEngine.UI;
using Utilities;
using Utilities.ThreadPool;
using ThreadPool = Terraria.ThreadPool.ThreadProcessor;

namespace WELDAZO.Terraria.Client.GUI
{
    public class WorldMapWindow : BaseWindow
    {
        [SerializeField]
        private RawImage _rawImageLeft;

        [SerializeField]
        private RawImage _rawImageRight;

        [SerializeField]
        private MiniMapContainer _mapContainer;
     
        [SerializeField]
        private List<MiniMapIconData> _miniMapPrefabs;

        [SerializeField]
        private Font _font;

        [SerializeField]
        private Image _backgroundImage;

        [SerializeField]
        private AdvertisingPositioning _advertisingPositioning;

        /// <summary>
        /// Zoom values are offset by _scaleStart. Values below it fade the map, and values from it
        /// up to MAX_SCALE + _scaleStart zoom the container.
        /// </summary>
        private const float MIN_SCALE = 1.0f;
        private const float MAX_SCALE = 5.0f;
        private const float CENTER_SCALE = 3.0f;
        /// <summary>
        /// Converts a pinch magnitude into a zoom step. A magnitude of 200 moves the zoom by 1.
        /// </summary>
        private const float PINCH_SPEED = 0.005f;

        /// <summary>
        /// Returns true unconditionally. Init checks it before keeping the map and building
        /// textures.
        /// </summary>
        public bool MapEnabled
        {
            get
            {
                return true;
            }
        }
        private Dictionary<MiniMapPointType, Image> _miniMapPoints = new Dictionary<MiniMapPointType, Image>();
        private Texture2D _texLeft;
        private Texture2D _texRight;

        /// <summary>
        /// GetTexture clears a flag whenever pixels are written to that half. Show's completion
        /// callback applies and reassigns a texture only when its flag is false.
        /// </summary>
        private bool _leftTexUpdated = true;
        private bool _rightTexUpdated = true;

        private WorldMap _worldMap;
        private IPlayerClient _player;

        private float _zoomValue;
        private bool _needToScaleUp;
        /// <summary>
        /// The screen point used as the focus of container zooms. Its vertical position is adjusted
        /// by the advertising container's shift.
        /// </summary>
        private Vector2 _screenCenter;
        private float _scaleStart;

        protected override void Awake()
        {
            base.Awake();

            // The fade range is a quarter of the EventSystem's drag threshold in pixels. For
            // example, a threshold of 10 gives a _scaleStart of 2.5.
            _scaleStart = UnityEngine.EventSystems.EventSystem.current.pixelDragThreshold / 4f;

            // Applies the current container height once before subscribing, so the centre is
            // already set before any shift event arrives.
            OnContainerShifted(-_advertisingPositioning.rectTransform().sizeDelta.y);
            _advertisingPositioning.ContainerShifted += OnContainerShifted;
        }

        private void OnContainerShifted(float shift)
        {
            // The shift is scaled by half the screen height divided by 800. Another 0.025 is added
            // when the height is not 800, another when the aspect ratio is wider than 2:1, and
            // another when such a wide screen is also taller than 800. For example, 1600x720 gives
            // 0.45 + 0.025 + 0.025 = 0.5.
            float koef = (0.5f * Screen.height) / 800;

            if (Screen.height != 800)
            {
                koef += 0.025f;
            }

            if ((float)Screen.width / (float)Screen.height > 2)
            {
                koef += 0.025f;
                if (Screen.height > 800)
                {
                    koef += 0.025f;
                }
            }
            

            shift *= koef;

            _screenCenter = new Vector2(Screen.width / 2f, Screen.height / 2f - shift);
        }

        private void OnDestroy()
        {
            if (_advertisingPositioning != null)
            {
                _advertisingPositioning.ContainerShifted -= OnContainerShifted;
            }
        }

        public void Show(IPlayerClient player, bool byZoom)
        {
            // Opening again while already open is ignored, so the zoom state and icons are not
            // reset.
            if (IsOpen)
            {
                return;
            }
            base.Show();

            // When opened by a pinch, the map starts fully transparent at zoom 0 and PinchZoom
            // fades it in. Otherwise it opens opaque at the centre scale.
            if (byZoom)
            {
                _zoomValue = 0f;
                SetAlpha(0f);
                _needToScaleUp = true;
            }
            else
            {
                _zoomValue = CENTER_SCALE + _scaleStart;
                SetAlpha(1f);
                _needToScaleUp = false;
            }

            _player = player;
            _mapContainer.Enabled = true;
            _mapContainer.Show(player.CurrentPosWorld, CENTER_SCALE);

            SetupIcons();
            // Pixel writes mark a half as dirty. Once all pending chunklets are drawn, the
            // callback uploads each dirty half with Apply and reassigns it to its image.
            DrawMap(() =>
            {
                if (!_leftTexUpdated)
                {
                    _texLeft.Apply();
                    _leftTexUpdated = true;
                    _rawImageLeft.texture = _texLeft;
                }
                if (!_rightTexUpdated)
                {
                    _texRight.Apply();
                    _rightTexUpdated = true;
                    _rawImageRight.texture = _texRight;
                }
            });
        }

        public void Init(WorldMap worldMap)
        {
            if (!MapEnabled)
            {
                // With the map disabled, the three progress entries that CreateTexture reports are
                // completed here, so the loading screen still uses them up.
                ServiceLocator.Main.Instance.LoadingScreen.UpdateProgress(LoadingScreenType.CreateMinimapTexture, string.Empty);
                ServiceLocator.Main.Instance.LoadingScreen.UpdateProgress(LoadingScreenType.CreateMinimapTexture, string.Empty);
                ServiceLocator.Main.Instance.LoadingScreen.UpdateProgress(LoadingScreenType.FillMinimapTexture, string.Empty);
                return;
            }

            _worldMap = worldMap;

            // Textures are built only when one of them is missing. Otherwise only the map
            // reference changes.
            if (_texLeft == null || _texRight == null)
            {
                new Task(CreateTexture(), true);
            }
        }

        public override void Hide()
        {
            // Resets the zoom to zero and marks the map as needing to scale up, so the next
            // opening by pinch fades in from transparent. Alpha is set back to opaque.
            _zoomValue = 0f;
            _mapContainer.Enabled = false;
            _needToScaleUp = true;

            SetAlpha(1f);

            base.Hide();
        }

        public void HandleHalting()
        {
            // Handles the end of a gesture. Below half the fade range the window closes. Within
            // the rest of the fade range it snaps to opaque: to the centre scale if it was still
            // scaling up, otherwise to the minimum zoom. With a _scaleStart of 2.5, zoom 1 closes
            // the window and zoom 2 snaps.
            if (_zoomValue < _scaleStart / 2)
            {
                Hide();
            }
            else if (_zoomValue <= _scaleStart)
            {
                SetAlpha(1);
                if (_needToScaleUp)
                {
                    _zoomValue = CENTER_SCALE + _scaleStart;
                    _needToScaleUp = false;
                }
                else
                {
                    _zoomValue = MIN_SCALE + _scaleStart;
                }
                ZoomContainer();
            }
        }

        public void PinchZoom(float magnitude)
        {
            float step = magnitude * PINCH_SPEED;

            // While the map is still opening, a step larger than the distance left to the end of
            // the fade range jumps straight to the centre scale.
            if (_needToScaleUp && Math.Abs(_scaleStart - _zoomValue) < Math.Abs(step))
            {
                SetAlpha(1);
                _zoomValue = CENTER_SCALE + _scaleStart;
                _needToScaleUp = false;
            }
            else
                _zoomValue = Mathf.Clamp(_zoomValue + step, 0, MAX_SCALE + _scaleStart);

            // Inside the fade range, alpha is zoom / _scaleStart. For example, zoom 1.25 with a
            // _scaleStart of 2.5 gives alpha 0.5. Reaching 0 closes the window.
            if (_zoomValue < _scaleStart)
            {
                if (_zoomValue <= 0)
                {
                    Hide();
                }
                else
                {
                    SetAlpha(_zoomValue / _scaleStart);
                }
            }
            else if(_zoomValue <= MAX_SCALE + _scaleStart && magnitude != 0)
                ZoomContainer();
        }

        private void ZoomContainer()
        {
            Vector2 localPos;
            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(_mapContainer.rectTransform(), _screenCenter, null, out localPos))
            {
                // The container scale runs opposite to the zoom. Zoom at _scaleStart gives 6, the
                // centre zoom CENTER_SCALE + _scaleStart gives 3, and the top value MAX_SCALE +
                // _scaleStart gives 1.
                _mapContainer.PinchZoom((MAX_SCALE - _zoomValue + _scaleStart + MIN_SCALE), localPos.ToV2i());
            }
        }

        private void SetAlpha(float value)
        {
            // Values above 1 are ignored instead of being clamped.
            if (value > 1)
            {
                return;
            }
            Color color = _backgroundImage.color;
            color.a = value;
            _backgroundImage.color = color;

            color = _rawImageLeft.color;
            color.a = value;
            _rawImageLeft.color = color;

            color = _rawImageRight.color;
            color.a = value;
            _rawImageRight.color = color;

            // The point icons fade together with the background and both map halves.
            foreach (var image in _miniMapPoints)
            {
                color = image.Value.color;
                color.a = value;
                image.Value.color = color;
            }
        }

        /// <summary>
        /// Destroys both textures and removes the subscriptions that CreateTexture added.
        /// </summary>
        private void OnGameEjected()
        {
            if (_texLeft != null)
                Destroy(_texLeft);
            if (_texRight != null)
                Destroy(_texRight);

            ServiceLocator.Main.Instance.UnityEvents.OnTick -= OnTicked;
            ServiceLocator.Main.Instance.GameEjected -= OnGameEjected;
        }

        private void SetupIcons()
        {
            foreach (var iconData in _worldMap.MiniMapPoints)
            {
                // Icons are created once per point type and then reused. Later calls only move
                // them and switch them on or off.
                if (_miniMapPoints.ContainsKey(iconData.PointType))
                {
                    _miniMapPoints[iconData.PointType].rectTransform.anchoredPosition = iconData.Position.ToV2();
                    if (_miniMapPoints[iconData.PointType].gameObject.activeSelf != iconData.NeedToDraw)
                    {
                        _miniMapPoints[iconData.PointType].gameObject.SetActive(iconData.NeedToDraw);
                    }
                }
                else if (iconData.NeedToDraw)
                {
                    // A point type with no matching prefab gets no icon, and it is looked up again
                    // on every call.
                    MiniMapIconData prefab = _miniMapPrefabs.FirstOrDefault(p => p.MiniMapIconType == iconData.PointType);
                    if (prefab != null)
                    {
                        GameObject point = new GameObject(iconData.PointType.ToString(), typeof(RectTransform));
                        point.transform.SetParent(_mapContainer.transform, false);
                        point.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);

                        RectTransform rectTr = point.GetComponent<RectTransform>();
                        if (rectTr != null)
                        {
                            // With both anchors at zero, anchoredPosition is an offset from the
                            // container's bottom-left corner.
                            rectTr.anchorMin = Vector2.zero;
                            rectTr.anchorMax = Vector2.zero;
                        }

                        Image mapIcon = point.AddComponent<Image>();
                        mapIcon.sprite = prefab.Image;
                        mapIcon.SetNativeSize();

                        rectTr.anchoredPosition = iconData.Position.ToV2();

                        _miniMapPoints.Add(iconData.PointType, mapIcon);
                    }
                }
            }
        }

        private IEnumerator CreateTexture()
        {
            Color32 black = Color.black;

            // Each texture is half the world's width and the world's full height.
            if (_texLeft == null)
                _texLeft = new Texture2D(ServiceLocator.Main.Instance.World.Size.x / 2,
                                            ServiceLocator.Main.Instance.World.Size.y, TextureFormat.RGBA32, false);
            
            _texLeft.filterMode = FilterMode.Point;
            ServiceLocator.Main.Instance.LoadingScreen.UpdateProgress(LoadingScreenType.CreateMinimapTexture, string.Empty);
            // Yielding between steps spreads the texture setup across frames.
            yield return null;

            if (_texRight == null)
            _texRight = new Texture2D(ServiceLocator.Main.Instance.World.Size.x / 2,
                                            ServiceLocator.Main.Instance.World.Size.y, TextureFormat.RGBA32, false);
            
            _texRight.filterMode = FilterMode.Point;
            ServiceLocator.Main.Instance.LoadingScreen.UpdateProgress(LoadingScreenType.CreateMinimapTexture, string.Empty);
            yield return null;

            var size = ServiceLocator.Main.Instance.World.Size;
            // Fills every column with black, using GetTexture to choose which half each column
            // goes to.
            for (int x = 0; x < size.x; x++)
            {
                Texture2D tex = GetTexture(x);
                for (int y = 0; y < size.y; y++)
                {
                    tex.SetPixel(x, y, black);
                }
            }

            ServiceLocator.Main.Instance.LoadingScreen.UpdateProgress(LoadingScreenType.FillMinimapTexture, string.Empty);

            _rawImageLeft.texture = _texLeft;
            _rawImageRight.texture = _texRight;

            // Subscriptions start only after both textures exist, and OnGameEjected removes them.
            ServiceLocator.Main.Instance.UnityEvents.OnTick += OnTicked;
            ServiceLocator.Main.Instance.GameEjected += OnGameEjected;
        }

        private void OnTicked(long tick)
        {
            // Every 40th tick, at most one chunk with undrawn chunklets is rendered, which spreads
            // map updates over time.
            if (tick % 40 == 0)
            {
                foreach (var chunklets in  _worldMap.VisibleChunklets)
                {
                    bool drawNeeded = chunklets.Value.Any(d => d.NeedToDraw);
                    if (drawNeeded)
                    {
                        Build(chunklets.Key, chunklets.Value);
                        break;
                    }
                }
            }
        }

        private void DrawMap(Action onComplete)
        {
            // When nothing needs drawing, the completion callback runs immediately.
            int count = _worldMap.VisibleChunklets.Count(v => v.Value.Any(d => d.NeedToDraw));
            if (count == 0 && onComplete != null)
                onComplete();

            foreach (var chunklets in _worldMap.VisibleChunklets)
            {
                bool drawNeeded = chunklets.Value.Any(d => d.NeedToDraw);
                if (drawNeeded)
                {
                    Build(chunklets.Key, chunklets.Value);
                }
            }

            // WaitForDraw polls every 0.1 s until no visible chunklet needs drawing, which covers
            // chunks that Build draws asynchronously.
            StartCoroutine(WaitForDraw(onComplete));
        }

        private IEnumerator WaitForDraw(Action finished)
        {
            do
            {
                yield return new WaitForSeconds(0.1f);
            }
            while (_worldMap.VisibleChunklets.Count(v => v.Value.Any(d => d.NeedToDraw)) > 0);

            if (finished != null)
            {
                finished();
            }
        }

        private void Build(Vector1i chunkPos, List<MapData> chunkets)
        {
            // A chunk that is already loaded in the world is drawn right away on the calling
            // thread.
            var chunk = ServiceLocator.Main.Instance.World.GetChunk(chunkPos);
            if (chunk != null)
                DrawAll(chunk, chunkets);

            if (chunk == null)
            {
                // Otherwise a pooled chunk is filled from saved data in a high-priority worker
                // task and then drawn in a main-thread task. Afterwards it is disposed unless the
                // world has loaded that chunk in the meantime.
                ThreadPool.Instance.AddTask(() =>
                {
                    chunk = ServiceLocator.Main.Instance.PoolManager.GetChunk();
                    chunk.Init(chunkPos);
                    ChunkSerializer.Deserialize(chunk, ServiceLocator.Main.Instance);
                }, Priority.High, () =>
                {
                    ThreadPool.Instance.AddTask(() =>
                    {
                        DrawAll(chunk, chunkets);

                        if (ServiceLocator.Main.Instance.World.GetChunk(chunk.WorldPos) == null)
                        {
                            chunk.Dispose(false);
                        }
                    }, Priority.MainThread);
                });
            }
        }

        private void DrawAll(IChunk chunk, List<MapData> chunkets)
        {
            for (int i = 0; i < chunkets.Count; i++)
            {
                if (chunkets[i].NeedToDraw)
                {
                    TileData tile = new TileData();
                    LightData lightData = new LightData();
                    // Each chunklet covers 32x32 tiles. Tiles are read with the chunklet-local x
                    // and the absolute y, while pixels are written at the absolute x and y.
                    for (int x = 0; x < 32; x++)
                    {
                        int xPos = x + chunkets[i].Position.x;

                        Texture2D tex = GetTexture(xPos);
                        for (int y = 0; y < 32; y++)
                        {
                            int yPos = y + chunkets[i].Position.y;

                            tile = chunk.GetTile(x, yPos);
                            lightData = chunk.GetLight(x, yPos);
                            AddTileToMap(tile, lightData, xPos, yPos, tex);
                        }
                    }
                }
            }

            // Called for the chunk even when none of its chunklets needed drawing.
            _worldMap.MarkRendered(chunk.WorldPos, false);
        }

        private void AddTileToMap(TileData tile, LightData lightData, int x, int y, Texture2D texture)
        {
            byte lightIntensity = lightData.GetLightIntensity().Actual(255 / 2);
            Color32 color;
            // An air tile takes its colour from the liquid layer if it holds liquid, otherwise
            // from the wall layer. A non-air tile uses the main layer. Air with no wall and no
            // liquid is drawn in a fixed sky blue with no light scaling.
            if (tile.TileId == GlobalConstants.TileConstants.AIR)
            {
                if (tile.ContainsLiquid)
                {
                    color = tile.TileSettings(ChunkletLayer.Liquid).Color;
                }
                else
                {
                    if (tile.WallId == GlobalConstants.TileConstants.AIR)
                    {
                        color = new Color32(0, 150, 255, 255);
                        texture.SetPixel(x, y, color);
                        return;
                    }
                    color = tile.TileSettings(ChunkletLayer.Wall).Color;
                }
            }
            else
                color = tile.TileSettings(ChunkletLayer.Main).Color;

            // Each channel is scaled by the light intensity out of 255. For example, red 200 at
            // intensity 128 becomes 100.
            color.r = (byte)(color.r * lightIntensity / 255);
            color.g = (byte)(color.g * lightIntensity / 255);
            color.b = (byte)(color.b * lightIntensity / 255);
            color.a = 255;
            texture.SetPixel(x, y, color);

        }

        private Texture2D GetTexture(int x)
        {
            // Columns left of Size.x / 2 go to the left texture. Each call marks the returned
            // texture dirty for the next Apply.
            if (x < ServiceLocator.Main.Instance.World.Size.x / 2)
            {
                _leftTexUpdated = false;
                return _texLeft;
            }
            else
            {
                _rightTexUpdated = false;
                return _texRight;
            }
        }

        /// <summary>
        /// These editor context-menu helpers pinch by a magnitude of 1 in each direction, which is
        /// a zoom step of 0.005.
        /// </summary>
        [ContextMenu("AddPinch")]
        public void AddPinch()
        {
            PinchZoom(1f);
        }

        [ContextMenu("Removeinch")]
        public void RemovePinch()
        {
            PinchZoom(-1f);
        }
    }

    /// <summary>
    /// An inspector entry that pairs a minimap point type with the sprite used for its icon.
    /// </summary>
    [Serializable]
    public class MiniMapIconData
    {
        public MiniMapPointType MiniMapIconType;
        public Sprite Image;
    }
}

/*
 * Lists saved worlds as pooled banners and starts the chosen one. Show keeps the selected player
 * when given one, returns old banners to the pool, loads the saved worlds, orders them most
 * recently played first and builds a banner for each; Hide returns them again. Clicking a banner
 * loads that world, queues the loading stages and leaves the menu. The create and delete buttons
 * only raise events for other code.
 */
namespace WELDAZO.Terraria.Client.GUI
{
    using System;
    using System.Collections.Generic;
    using Helpers;
    using System.IO;
    using global::Terraria.Entities;
    using global::Terraria.Enums;
    using Serialization;
    using ServiceLocator;
    using WorldDatas;
    using UnityEngine;
    using UnityEngine.UI;
    using global::Utilities;

    public class WorldWindow : BaseWindow
    {
        public event Action NewWorldClicked = () => { };
        public event Action<WorldData> WorldDeleteRequested = _ => { };

        [SerializeField] private VerticalLayoutGroup _worldsGrid;
        [SerializeField] private Scrollbar _scrollbar;
        [SerializeField] private Button _createWorldButton;

        private PlayerData _selectedPlayer;
        private List<WorldData> _worlds = new List<WorldData>();
        private Dictionary<string, WorldBanerView> _worldBanerViews = new Dictionary<string, WorldBanerView>();

        protected override void Awake()
        {
            base.Awake();
            this._createWorldButton.onClick.AddListener(() => { this.NewWorldClicked(); });
        }

        public void Show(PlayerData selectedPlayer)
        {
            // A null argument keeps whichever player was selected on an earlier call.
            if (selectedPlayer != null)
            {
                this._selectedPlayer = selectedPlayer;
            }

            base.Show();
            this.Clear(this._worldBanerViews);

            this._worlds = WorldHelper.GetSavedWorlds(Main.Instance);

            this.SortWorlds(ref this._worlds);

            this.ShowWorlds(this._worlds);

            this._scrollbar.value = 1f;
        }

        public override void Hide()
        {
            this.Clear(this._worldBanerViews);

            base.Hide();
        }

        

        private void SortWorlds(ref List<WorldData> datas)
        {
            // Same exchange sort as for players: descending LastTimePlayed, quadratic time, and
            // equal times may change order.
            for (int i = 0; i < datas.Count; i++)
            {
                for (int j = i + 1; j < datas.Count; j++)
                {
                    var ld = datas[i];
                    var hd = datas[j];

                    if (ld.LastTimePlayed < hd.LastTimePlayed)
                    {
                        var swap = datas[i];
                        datas[i] = datas[j];
                        datas[j] = swap;
                    }
                }
            }
        }

        private void ShowWorlds(List<WorldData> worlds)
        {
            for (int i = 0; i < worlds.Count; i++)
            {
                var data = worlds[i];

                this.InitBanner(data);
            }
        }

        private WorldBanerView InitBanner(WorldData data)
        {
            var banner = Main.Instance.PoolManager.GetWorldBanner();

            // Banners that are null or lack a grid are not stored, so Clear does not pool them.
            if (banner != null && this._worldsGrid != null)
            {
                banner.transform.SetParent(this._worldsGrid.transform, false);

                banner.SetWorldData(data);
                banner.WorldClicked += this.OnWorldClicked;
                banner.DeleteWorldClicked += this.OnWorldDeleteRequested;

                // The key joins name and id with '$', so Forest with id 12 gives Forest$12; null
                // data uses the key New World, and a second null entry would make Dictionary.Add
                // throw.
                this._worldBanerViews.Add(data == null ? "New World" : string.Format("{0}${1}", data.WorldName, data.WorldId), banner);
            }

            return banner;
        }

        private void OnWorldDeleteRequested(WorldData worldData)
        {
            this.WorldDeleteRequested(worldData);
        }

        private void Clear<T>(Dictionary<T, WorldBanerView> worldBanners)
        {
            foreach (var dictElement in worldBanners)
            {
                dictElement.Value.Clear();
                // Handlers are detached before pooling so a reused banner does not also call this
                // window; the dictionary is emptied only after the loop.
                dictElement.Value.WorldClicked -= this.OnWorldClicked;
                dictElement.Value.DeleteWorldClicked -= this.OnWorldDeleteRequested;
                Main.Instance.PoolManager.Put(dictElement.Value);
            }
            worldBanners.Clear();
        }

        private void OnWorldClicked(WorldData worldData)
        {
            // Deserializes the world by its id and hands it to the world before queuing three
            // loading stages, passing ChunkletCuller.VisibleChunklets, 2 and 1 as their first
            // arguments.
            Main.Instance.World.Init(WorldSerializer.Deserialize(worldData.WorldId, Main.Instance));
            Main.Instance.LoadingScreen.Show(ChunkletCuller.VisibleChunklets, LoadingScreenType.RenderChunklet, string.Empty, false);
            Main.Instance.LoadingScreen.Show(2, LoadingScreenType.CreateMinimapTexture, string.Empty, false);
            Main.Instance.LoadingScreen.Show(1, LoadingScreenType.FillMinimapTexture, string.Empty, false);

            Main.Instance.EjectMenu();

            // Clearing here does not disturb the banner's click call already in progress, because
            // a multicast delegate that is running is unaffected by removing handlers.
            this.Clear(this._worldBanerViews);
        }

        public void DeleteWorld(WorldData worldData)
        {
            // Removes the world's folder recursively; Directory.Delete throws if it is missing,
            // and the list is not rebuilt here.
            Directory.Delete(PathHelper.WorldDataPath(worldData.WorldId), recursive: true);
        }

        private void DeleteWorld<T>(WorldData gameData, T key, Dictionary<T, WorldBanerView> worldbanners)
        {
            WorldBanerView result;
            if (worldbanners.TryGetValue(key, out result))
            {
                Directory.Delete(string.Format("{0}/{1}", PathHelper.SavePath(), PathHelper.WorldDataPath(gameData.WorldId)), recursive: true);

                Main.Instance.PoolManager.Put(result);
                worldbanners.Remove(key);
            }
        }
    }
}

/*
 * Lists saved player profiles as pooled banners and relays the player's choices as events. Each
 * Show returns the previous banners to the pool, loads the saved players, orders them most
 * recently played first and builds one banner each; Hide returns them again. The create button
 * builds a fresh profile and only raises CreatePlayerRequested. Selecting a banner registers that
 * player with the world before PlayerSelected fires.
 */
namespace WELDAZO.Terraria.Client.GUI
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using global::Terraria.Client.GUI;
    using global::Terraria.Entities;
    using global::Terraria.Enums;
    using ServiceLocator;
    using UnityEngine;
    using UnityEngine.UI;
    using global::Utilities;
    using Helpers;

    public class PlayerWindow : BaseWindow
    {
        public event Action<PlayerData> PlayerSelected = _ => { };
        public event Action<PlayerData> CreatePlayerRequested = _ => { };
        public event Action<PlayerData> PlayerDeleteRequested = _ => { };

        [SerializeField] private VerticalLayoutGroup _worldsGrid;
        [SerializeField] private Scrollbar _scrollbar;
        [SerializeField] private Button _createPlayerButton;

        private List<PlayerData> _players = new List<PlayerData>();
        private Dictionary<string, PlayerBannerView> _playerBannerViews = new Dictionary<string, PlayerBannerView>();

        protected override void Awake()
        {
            base.Awake();
            this._createPlayerButton.onClick.AddListener(() =>
            {
                // The new profile starts at full health and mana, gets a new id, is flagged as new
                // and sits at the origin; nothing is saved here.
                var newPlayer = new PlayerData(EntityId.Player, PlayerData.StartHealth, PlayerData.StartHealth,
                    PlayerData.StartMana, PlayerData.StartMana);
                newPlayer.Id = Helper.CreatePlayerId();
                newPlayer.IsNew = true;
                newPlayer.Position = Vector2.zero;

                this.CreatePlayerRequested(newPlayer);
            });
        }

        public override void Show()
        {
            base.Show();

            this.Clear(this._playerBannerViews);

            this._players = WorldHelper.GetSavedPlayers(Main.Instance);

            this.SortPlayers(ref this._players);

            this.ShowPlayers(this._players);

            // Resets the scrollbar to its maximum value each time the list is rebuilt.
            this._scrollbar.value = 1f;
        }

        public override void Hide()
        {
            this.Clear(this._playerBannerViews);

            base.Hide();
        }

        public void DeletePlayer(PlayerData playerData)
        {
            // Removes the player's folder and all its contents; Directory.Delete throws if the
            // folder is missing, and the banners are not refreshed here.
            Directory.Delete(PathHelper.PlayerDataPath(playerData.Id), recursive: true);
        }

        private void SortPlayers(ref List<PlayerData> datas)
        {
            // Exchange sort into descending LastTimePlayed: times [1, 3, 2] become [3, 1, 2] at i
            // = 0 and [3, 2, 1] at i = 1. It takes quadratic time and may reorder equal times.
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

        private void ShowPlayers(List<PlayerData> datas)
        {
            for (int i = 0; i < datas.Count; i++)
            {
                var data = datas[i];

                this.InitBanner(data);
            }
        }

        private PlayerBannerView InitBanner(PlayerData data)
        {
            var banner = Main.Instance.PoolManager.GetPlayerBanner();

            // A banner that is null or has no grid to join is not stored, so Clear never returns
            // it to the pool.
            if (banner != null && this._worldsGrid != null)
            {
                banner.transform.SetParent(this._worldsGrid.transform, false);

                banner.Init(data);
                banner.PlayerSelected += this.OnPlayerSelected;
                banner.DeleteClicked += this.OnPlayerDeleteRequested;

                // Keys are player ids, or an empty string for null data; Dictionary.Add throws if
                // two players share an id.
                this._playerBannerViews.Add(data == null ? string.Empty : data.Id, banner);
            }

            return banner;
        }

        private void OnPlayerDeleteRequested(PlayerData playerData)
        {
            this.PlayerDeleteRequested(playerData);
        }

        private void Clear<T>(Dictionary<T, PlayerBannerView> playerBanners)
        {
            foreach (var dictElement in playerBanners)
            {
                dictElement.Value.Clear();
                // Handlers are detached before pooling so a reused banner does not also call this
                // window; the dictionary is emptied after the loop because it cannot change while
                // enumerated.
                dictElement.Value.PlayerSelected -= this.OnPlayerSelected;
                dictElement.Value.DeleteClicked -= this.OnPlayerDeleteRequested;
                Main.Instance.PoolManager.Put(dictElement.Value);
            }
            playerBanners.Clear();
        }

        private void OnPlayerSelected(PlayerData playerData)
        {
            // Registration comes first so PlayerSelected subscribers see the player already in the
            // world.
            Main.Instance.World.RegisterPlayer(playerData);

            this.PlayerSelected(playerData);
        }
    }
}

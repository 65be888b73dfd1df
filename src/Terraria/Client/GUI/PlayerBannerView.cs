/*
 * Shows one saved player in a pooled list entry and reports select and delete clicks with that
 * player's data. The button handlers are bound once in Awake and read _playerData when clicked, so
 * Init and Clear change what they report without rebinding.
 */
using System;
using Terraria.Entities;
using UnityEngine;
using UnityEngine.UI;
using Utilities.Pool;

namespace Terraria.Client.GUI
{
    public class PlayerBannerView : MonoBehaviour, IPoolable
    {
        [SerializeField] protected Button _button;
        [SerializeField] private Button _deleteWorld;
        [SerializeField] private Text _playerName;

        private PlayerData _playerData;
        
        public event Action<PlayerData> PlayerSelected = delegate{};
        public event Action<PlayerData> DeleteClicked = delegate{};

        public bool IsCached { get; set; }

        private void Awake()
        {
            _button.onClick.AddListener(() => PlayerSelected(_playerData));
            _deleteWorld.onClick.AddListener(() => DeleteClicked(_playerData));
        }
        
        public void Init(PlayerData data)
        {
            // With null data the delete button is hidden and the stored data is left as it was.
            // Clicks then report null after Clear or on a fresh instance, and OnGetFromPool shows
            // the delete button again.
            if (data == null)
            {
                _deleteWorld.gameObject.SetActive(false);
                return;
            }
            _playerData = data;
            _playerName.text = data.Name;
            name = data.Id;
        }

        public void Clear()
        {
            _playerName.text = String.Empty;
            _playerData = null;
        }
        
        public void OnGetFromPool()
        {
            _deleteWorld.gameObject.SetActive(true);
            gameObject.SetActive(true);
        }

        public void OnPutToPool()
        {
        }

        public void OnPoolInitialize()
        {
            gameObject.SetActive(false);
        }

        public void Dispose()
        {
        }
    }
}

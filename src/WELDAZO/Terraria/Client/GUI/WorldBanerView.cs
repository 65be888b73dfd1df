/*
 * Pooled list entry for one saved world: it shows the world's name and raises click and delete
 * events carrying the WorldData set on it. A null world hides the delete button and leaves the
 * name blank. Taking the banner from the pool shows that button again, so settings from a previous
 * use do not carry over.
 */
namespace WELDAZO.Terraria.Client.GUI
{
    using System;
    using ServiceLocator;
    using WorldDatas;
    using UnityEngine;
    using UnityEngine.UI;
    using global::Utilities.Pool;

    /// <summary>
    /// Class view for saved world button
    /// </summary>
    public class WorldBanerView : MonoBehaviour, IPoolable
    {
        public event Action<WorldData> WorldClicked = _ => { };
        public event Action<WorldData> DeleteWorldClicked = _ => { };

        [SerializeField] protected Button _button;
        [SerializeField] private Button _deleteWorld;
        [SerializeField] private Text _worldName;
        [SerializeField] private Text _worldSize;
        [SerializeField] private Text _lastTimePlayed;


        private string _worldIdText;
        private string _ownerText;
        private WorldData _worldData;

        private void Awake()
        {
            // The lambdas read _worldData at click time, so they send whatever SetWorldData last
            // assigned, or null before that.
            this._button.onClick.AddListener(() => { this.WorldClicked(this._worldData); });
            this._deleteWorld.onClick.AddListener(() => { this.DeleteWorldClicked(this._worldData); });
        }
        protected virtual void RaiseWorldClicked(WorldData worldData)
        {
            this.WorldClicked(worldData);
        }

        public void SetWorldData(WorldData worldData)
        {
            this._worldData = worldData;

            this.InitBanner(worldData);
        }

        public void DisableEditButton()
        {
            this._deleteWorld.gameObject.SetActive(false);
        }

        public void Clear()
        {
            // Only the name label is reset; the other texts keep their values.
            this._worldName.text = string.Empty;
        }
        private void InitBanner(WorldData worldData)
        {
            this.Clear();

            if (worldData == null)
            {
                this._deleteWorld.gameObject.SetActive(false);
                return;
            }

            var worldName = worldData.WorldName;

            // Drops everything from the first '$', so a stored name such as Forest$12 is shown as
            // Forest.
            if (worldName.Contains("$"))
            {
                var index = worldName.IndexOf("$");
                worldName = worldName.Substring(0, index);
            }

            this._ownerText = string.Empty;
            this._worldName.text = worldName;
            this._worldIdText = string.Empty;
            this._ownerText = string.Empty;
            this.gameObject.name = worldData.WorldId.ToString();
        }

        #region IPoolable Implementation

        public bool IsCached
        {
            get;
            set;
        }

        public void OnGetFromPool()
        {
            // DisableEditButton or a null world may have hidden the delete button during an
            // earlier use.
            this._deleteWorld.gameObject.SetActive(true);
            this.gameObject.SetActive(true);
        }

        public void OnPutToPool()
        {
        }

        public void OnPoolInitialize()
        {
            // Pooled banners start inactive until OnGetFromPool activates them.
            this.gameObject.SetActive(false);
        }

        public void Dispose()
        {

        }

        #endregion
    }
}

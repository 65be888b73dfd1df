/*
 * Unity asset holding imported consumable rows plus sheet and worksheet name strings.
 * ConsumableDataImport carries, as ints, the same four values that ConsumableProperties takes in
 * its constructor, alongside the shared item columns. OnEnable ensures the array is never null
 * after loading.
 */
using System;
using UnityEngine;

namespace WELDAZO.Terraria.Tiles
{
    [Serializable]
    public class ConsumableDataHolder : ScriptableObject
    {
        [SerializeField] public ConsumableDataImport[] DataArray;

        [SerializeField] public string SheetName = string.Empty;

        [SerializeField] public string WorksheetName = string.Empty;

        /// <summary>
        /// Runs when Unity loads or creates the asset and fills in an empty array if none was
        /// stored.
        /// </summary>
        private void OnEnable()
        {
            if (DataArray == null)
            {
                DataArray = new ConsumableDataImport[0];
            }
        }
    }

    [Serializable]
    public class ConsumableDataImport
    {
        [SerializeField] private int _id;

        [SerializeField] private int _maxStackCount;

        [SerializeField] private int _itemCategory;

        [SerializeField] private int _price;

        [SerializeField] private int _consumableType;

        [SerializeField] private int _buffId;

        /// <summary>
        /// An int, the same type as ConsumableProperties.TotalDuration.
        /// </summary>
        [SerializeField] private int _totalDuration;

        /// <summary>
        /// Kept as an int here, while ConsumableProperties holds CanReset as a bool.
        /// </summary>
        [SerializeField] private int _canReset;

        [SerializeField] private int _rarity;

        public int Id
        {
            get => _id;
            set => _id = value;
        }

        public int MaxStackCount
        {
            get => _maxStackCount;
            set => _maxStackCount = value;
        }

        public int ItemCategory
        {
            get => _itemCategory;
            set => _itemCategory = value;
        }

        public int Price
        {
            get => _price;
            set => _price = value;
        }

        public int ConsumableType
        {
            get => _consumableType;
            set => _consumableType = value;
        }

        public int BuffId
        {
            get => _buffId;
            set => _buffId = value;
        }

        public int TotalDuration
        {
            get => _totalDuration;
            set => _totalDuration = value;
        }

        public int CanReset
        {
            get => _canReset;
            set => _canReset = value;
        }

        public int Rarity
        {
            get => _rarity;
            set => _rarity = value;
        }
    }
}

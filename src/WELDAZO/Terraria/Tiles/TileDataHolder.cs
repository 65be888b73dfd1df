/*
 * Unity asset storing imported tile item rows and sheet and worksheet name strings, with OnEnable
 * replacing a null array by an empty one. TileDataImport is the smallest row type: the shared item
 * columns plus use time and tile type, each an int behind a get/set property.
 */
using System;
using UnityEngine;

namespace WELDAZO.Terraria.Tiles
{
    [Serializable]
    public class TileDataHolder : ScriptableObject
    {
        [SerializeField] public TileDataImport[] DataArray;

        [SerializeField] public string SheetName = string.Empty;

        [SerializeField] public string WorksheetName = string.Empty;

        /// <summary>
        /// Runs when Unity loads or creates the asset.
        /// </summary>
        private void OnEnable()
        {
            if (DataArray == null)
            {
                DataArray = new TileDataImport[0];
            }
        }
    }

    [Serializable]
    public class TileDataImport
    {
        [SerializeField] private int _id;

        [SerializeField] private int _maxStackCount;

        [SerializeField] private int _itemCategory;

        [SerializeField] private int _price;

        [SerializeField] private int _useTime;

        /// <summary>
        /// The tile type stays a raw int; this class converts nothing to an enum.
        /// </summary>
        [SerializeField] private int _tileType;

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

        public int UseTime
        {
            get => _useTime;
            set => _useTime = value;
        }

        public int TileType
        {
            get => _tileType;
            set => _tileType = value;
        }

        public int Rarity
        {
            get => _rarity;
            set => _rarity = value;
        }
    }
}

/*
 * Unity asset storing imported tool rows and sheet and worksheet name strings; OnEnable guarantees
 * a non-null array. ToolDataImport adds tool-specific columns to the shared ones: type, damage,
 * power, knockback and mining speed. Its damage and knockback are the pair that
 * ItemProperties.Damage and Knockback read first whenever an item has a tool type.
 */
using System;
using UnityEngine;

namespace WELDAZO.Terraria.Tiles
{
    [Serializable]
    public class ToolDataHolder : ScriptableObject
    {
        [SerializeField] public ToolDataImport[] DataArray;

        [SerializeField] public string SheetName = string.Empty;

        [SerializeField] public string WorksheetName = string.Empty;

        /// <summary>
        /// Fills in an empty array when Unity enables an asset that has none stored.
        /// </summary>
        private void OnEnable()
        {
            if (DataArray == null)
            {
                DataArray = new ToolDataImport[0];
            }
        }
    }

    [Serializable]
    public class ToolDataImport
    {
        [SerializeField] private int _id;

        [SerializeField] private int _maxStackCount;

        [SerializeField] private int _itemCategory;

        [SerializeField] private int _price;

        [SerializeField] private int _useTime;

        [SerializeField] private int _toolType;

        [SerializeField] private float _damage;

        [SerializeField] private float _power;

        [SerializeField] private float _knockback;

        [SerializeField] private int _rarity;
        
        /// <summary>
        /// Mining speed is an int, unlike the float power and damage, and rows that never set it
        /// load it as 0.
        /// </summary>
        [SerializeField] private int _miningSpeed;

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

        public int ToolType
        {
            get => _toolType;
            set => _toolType = value;
        }

        public float Damage
        {
            get => _damage;
            set => _damage = value;
        }

        public float Power
        {
            get => _power;
            set => _power = value;
        }

        public float Knockback
        {
            get => _knockback;
            set => _knockback = value;
        }

        public int Rarity
        {
            get => _rarity;
            set => _rarity = value;
        }
        
        public int MiningSpeed
        {
            get => _miningSpeed;
            set => _miningSpeed = value;
        }
    }
}

/*
 * Unity asset storing imported weapon rows and sheet and worksheet name strings; OnEnable replaces
 * a null array with an empty one. WeaponDataImport adds weapon type, damage, knockback and
 * velocity to the shared item columns. Each value sits in a serialized private field behind a
 * get/set property.
 */
using System;
using UnityEngine;

namespace WELDAZO.Terraria.Tiles
{
    [Serializable]
    public class WeaponDataHolder : ScriptableObject
    {
        [SerializeField] public WeaponDataImport[] DataArray;

        [SerializeField] public string SheetName = string.Empty;

        [SerializeField] public string WorksheetName = string.Empty;

        /// <summary>
        /// Unity calls this on load or creation, so DataArray is never null for readers.
        /// </summary>
        private void OnEnable()
        {
            if (DataArray == null)
            {
                DataArray = new WeaponDataImport[0];
            }
        }
    }

    [Serializable]
    public class WeaponDataImport
    {
        [SerializeField] private int _id;

        [SerializeField] private int _maxStackCount;

        [SerializeField] private int _itemCategory;

        [SerializeField] private int _price;

        /// <summary>
        /// Use time is stored as an int.
        /// </summary>
        [SerializeField] private int _useTime;

        [SerializeField] private int _weaponType;

        /// <summary>
        /// Damage and knockback are floats, the pair ItemProperties reports when an item has a
        /// weapon type but no tool type.
        /// </summary>
        [SerializeField] private float _damage;

        [SerializeField] private float _knockback;

        /// <summary>
        /// Velocity also appears on projectile rows, and there too it is a float.
        /// </summary>
        [SerializeField] private float _velocity;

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

        public int WeaponType
        {
            get => _weaponType;
            set => _weaponType = value;
        }

        public float Damage
        {
            get => _damage;
            set => _damage = value;
        }

        public float Knockback
        {
            get => _knockback;
            set => _knockback = value;
        }

        public float Velocity
        {
            get => _velocity;
            set => _velocity = value;
        }

        public int Rarity
        {
            get => _rarity;
            set => _rarity = value;
        }
    }
}

/*
 * Unity asset that stores an array of imported accessory rows together with sheet and worksheet
 * name strings. Each AccessoryDataImport row keeps its values in serialized private fields exposed
 * through plain get/set properties. Enumerated values such as category, accessory type and rarity
 * are raw ints, and the stat modifiers are floats. OnEnable guarantees a non-null array once the
 * asset is loaded, so readers can iterate it without a check.
 */
using System;
using UnityEngine;

namespace WELDAZO.Terraria.Tiles
{
    [Serializable]
    public class AccessoryDataHolder : ScriptableObject
    {
        [SerializeField] public AccessoryDataImport[] DataArray;

        [SerializeField] public string SheetName = string.Empty;

        [SerializeField] public string WorksheetName = string.Empty;

        /// <summary>
        /// Unity calls OnEnable when the asset is loaded or created; a missing array is replaced
        /// with an empty one here.
        /// </summary>
        private void OnEnable()
        {
            if (DataArray == null)
            {
                DataArray = new AccessoryDataImport[0];
            }
        }
    }

    [Serializable]
    public class AccessoryDataImport
    {
        /// <summary>
        /// Unity stores the private field names in the asset, so renaming a field drops its saved
        /// values. Fields a row never set load as 0.
        /// </summary>
        [SerializeField] private int _id;

        [SerializeField] private int _maxStackCount;

        [SerializeField] private int _itemCategory;

        [SerializeField] private int _price;

        [SerializeField] private int _accessoryType;

        [SerializeField] private float _defencePoints;

        [SerializeField] private float _movespeed;

        [SerializeField] private float _healthRegeneration;

        [SerializeField] private float _attackPoints;

        [SerializeField] private float _jumpHeight;

        [SerializeField] private float _healthPoints;

        [SerializeField] private float _chaseRange;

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

        public int AccessoryType
        {
            get => _accessoryType;
            set => _accessoryType = value;
        }

        public float DefencePoints
        {
            get => _defencePoints;
            set => _defencePoints = value;
        }

        public float Movespeed
        {
            get => _movespeed;
            set => _movespeed = value;
        }

        public float HealthRegeneration
        {
            get => _healthRegeneration;
            set => _healthRegeneration = value;
        }

        public float AttackPoints
        {
            get => _attackPoints;
            set => _attackPoints = value;
        }

        public float JumpHeight
        {
            get => _jumpHeight;
            set => _jumpHeight = value;
        }

        public float HealthPoints
        {
            get => _healthPoints;
            set => _healthPoints = value;
        }

        /// <summary>
        /// Exposes the _chaseRange field under a different name. Only the field name identifies the
        /// stored data, so the property can be renamed freely.
        /// </summary>
        public float ChaseRangeMultiplier
        {
            get => _chaseRange;
            set => _chaseRange = value;
        }

        public int Rarity
        {
            get => _rarity;
            set => _rarity = value;
        }
    }
}

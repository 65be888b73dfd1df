/*
 * Unity asset holding imported armor rows and sheet and worksheet name strings, laid out like the
 * other data holders. ArmorDataImport keeps each value in a serialized private field behind a
 * get/set property. Enum-like columns are plain ints, while defense and set bonus are floats.
 * OnEnable swaps a null array for an empty one.
 */
using System;
using UnityEngine;

namespace WELDAZO.Terraria.Tiles
{
    [Serializable]
    public class ArmorDataHolder : ScriptableObject
    {
        [SerializeField] public ArmorDataImport[] DataArray;

        [SerializeField] public string SheetName = string.Empty;

        [SerializeField] public string WorksheetName = string.Empty;

        /// <summary>
        /// Replaces a null array with an empty one when Unity enables the asset, so no reader sees
        /// null.
        /// </summary>
        private void OnEnable()
        {
            if (DataArray == null)
            {
                DataArray = new ArmorDataImport[0];
            }
        }
    }

    [Serializable]
    public class ArmorDataImport
    {
        /// <summary>
        /// The serialized field names are what Unity keeps in the asset, so renaming any of them
        /// loses existing values; property names can change freely.
        /// </summary>
        [SerializeField] private int _id;

        [SerializeField] private int _maxStackCount;

        [SerializeField] private int _itemCategory;

        [SerializeField] private int _price;

        [SerializeField] private int _armorType;

        /// <summary>
        /// The armor set is an int, unlike the float defense and bonus values.
        /// </summary>
        [SerializeField] private int _armorSet;

        [SerializeField] private float _defensePoints;

        [SerializeField] private float _setBonus;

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

        public int ArmorType
        {
            get => _armorType;
            set => _armorType = value;
        }

        public int ArmorSet
        {
            get => _armorSet;
            set => _armorSet = value;
        }

        public float DefensePoints
        {
            get => _defensePoints;
            set => _defensePoints = value;
        }

        public float SetBonus
        {
            get => _setBonus;
            set => _setBonus = value;
        }

        public int Rarity
        {
            get => _rarity;
            set => _rarity = value;
        }
    }
}

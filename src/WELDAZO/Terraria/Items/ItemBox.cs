/*
 * Unity asset holding the imported data tables for every item category, one holder per category;
 * ItemSet.LoadItems reads all of them to build the item catalogue.
 */
using System;
using WELDAZO.Terraria.Tiles;
using UnityEngine;

namespace WELDAZO.Terraria.Items
{
    [Serializable]
    public class ItemBox : ScriptableObject
    {
        [SerializeField] public TileDataHolder Tiles;

        [SerializeField] public ToolDataHolder Tools;

        [SerializeField] public WeaponDataHolder Weapons;

        [SerializeField] public ProjectileDataHolder Projectiles;

        [SerializeField] public ArmorDataHolder Armors;

        [SerializeField] public AccessoryDataHolder Accessories;

        [SerializeField] public ConsumableDataHolder Consumables;

        [SerializeField] public PotionDataHolder Potions;
    }
}

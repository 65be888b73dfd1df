/*
 * Updates the player's visible armor when an armor slot changes. The armor type is read from the
 * new item or, failing that, from the removed one. The matching ArmorSetMesh is fetched by item id
 * from the world's ArmorSetBox, and its meshes are copied onto the head, body or leg sprite
 * instances. The set now worn for each type is kept in _equippedArmor, which IsEquipeed reads.
 */
using System;
using System.Collections.Generic;
using Anima2D;
using WELDAZO.Terraria;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.ServiceLocator;
using UnityEngine;
using Terraria.Enums;

public class PlayerArmorController : MonoBehaviour
{
    [SerializeField] private SpriteMeshInstance _helmet;
    [SerializeField] private SpriteMeshInstance _rightShoulder;
    [SerializeField] private SpriteMeshInstance _leftShoulder;
    [SerializeField] private SpriteMeshInstance _chestplate;
    [SerializeField] private SpriteMeshInstance _rightArm;
    [SerializeField] private SpriteMeshInstance _leftArm;
    [SerializeField] private SpriteMeshInstance _rightLeg;
    [SerializeField] private SpriteMeshInstance _leftLeg;
    /// <summary>
    /// Hair object that is shown only while no helmet mesh is assigned.
    /// </summary>
    [SerializeField] private GameObject _quiff;

    /// <summary>
    /// Starts with all three armor types mapped to ArmorSet.None, so IsEquipeed finds a key for
    /// each of them.
    /// </summary>
    Dictionary<ArmorType, ArmorSet> _equippedArmor = new Dictionary<ArmorType, ArmorSet>()
    {
        {ArmorType.Helmet, ArmorSet.None},
        {ArmorType.Chestplate, ArmorSet.None},
        {ArmorType.Greaves, ArmorSet.None}
    };
    
    public bool IsEquipeed(ArmorType type)
    {
        return !(_equippedArmor[type] == ArmorSet.None);
    }
    
    public void Equip(Item disarmed, Item equipped)
    {
        ArmorType type;
        if (equipped != null)
        {
            type = equipped.Properties.Armor.ArmorType;
        }
        else if (disarmed != null)
        {
            type = disarmed.Properties.Armor.ArmorType;
        }
        else
        {
            Debug.LogError("Null armor items!");
            return;
        }

        switch (type)
        {
            case ArmorType.Helmet:
                // When equipped is null (a plain removal), GetCurrentSet looks up ItemId.Air, so
                // the box's Air asset supplies the meshes for the emptied region.
                EquipHead(GetCurrentSet(equipped));
                break;

            case ArmorType.Chestplate:
                EquipBody(GetCurrentSet(equipped));
                break;

            case ArmorType.Greaves:
                EquipLegs(GetCurrentSet(equipped));
                break;

            default:     
                throw new ArgumentOutOfRangeException(nameof(type), type, null);
        }

        _equippedArmor[type] = equipped?.Properties.Armor.ArmorSet ?? ArmorSet.None;
    }

    private void EquipHead(ArmorSetMesh meshes)
    {
        _quiff.SetActive(meshes.Meshes[0] == null);
        _helmet.spriteMesh = meshes.Meshes[0];
    }

    /// <summary>
    /// Chestplate sets need at least five meshes in this order: right shoulder, right arm, left
    /// shoulder, chestplate, left arm.
    /// </summary>
    private void EquipBody(ArmorSetMesh meshes)
    {
        _rightShoulder.spriteMesh = meshes.Meshes[0];
        _rightArm.spriteMesh = meshes.Meshes[1];
        _leftShoulder.spriteMesh = meshes.Meshes[2];
        _chestplate.spriteMesh = meshes.Meshes[3];
        _leftArm.spriteMesh = meshes.Meshes[4];
    }

    private void EquipLegs(ArmorSetMesh meshes)
    {
        // Leg sets hold the right leg mesh first, then the left.
        _rightLeg.spriteMesh = meshes.Meshes[0];
        _leftLeg.spriteMesh = meshes.Meshes[1];
    }

    private ArmorSetMesh GetCurrentSet(Item armor)
    {
        ArmorSetBox box = Main.Instance.WorldObjects.ArmorSetBox;
        return box.GetAsset(armor?.ItemId ?? ItemId.Air);
    }
}

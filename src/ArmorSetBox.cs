/*
 * Keeps armor set prefabs in an asset box keyed by item id: SetId records each ArmorSetMesh's own
 * ItemId, and editor context menu entries run Grab and Validate.
 */
using WELDAZO.Terraria;
using WELDAZO.Terraria.AssetBundles;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ArmorSetBox : AssetBox<ItemId, ArmorSetMesh>
{
    protected override string Extension => ".prefab";

    protected override void SetId(int i, ArmorSetMesh asset)
    {
        base.SetId(i, asset);
        AssetIds[i] = asset.ItemId;
    }

    [ContextMenu("Grab")]
    private void OnGrab()
    {
        Grab();
    }

    [ContextMenu("Revalidate")]
    private void OnValidate()
    {
        Validate();
    }
}

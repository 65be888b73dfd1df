/*
 * Asset box of entity prefabs that, after the base registration, also stores each asset's own
 * EntityId at its index.
 */
using Terraria.Enums;
using WELDAZO.Terraria.AssetBundles;

namespace WELDAZO.Terraria.Entities
{
    public class EntityBox : AssetBox<EntityId, EntityGO>
    {
        protected override string Extension => ".prefab";

        protected override void SetId(int i, EntityGO asset)
        {
            base.SetId(i, asset);
            AssetIds[i] = asset.EntityId;
        }
    }
}

/*
 * Asset box of particle prefabs that, after the base setup, records each asset's own particle type
 * as its id at the same index.
 */
using WELDAZO.Terraria.AssetBundles;

namespace WELDAZO.Terraria.Client.Particles
{
    public class ParticleBox : AssetBox<ParticleType, ParticlesGO>
    {
        protected override string Extension => ".prefab";

        protected override void SetId(int i, ParticlesGO asset)
        {
            base.SetId(i, asset);
            AssetIds[i] = asset.Type;
        }
    }
}

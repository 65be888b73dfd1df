/*
 * A Guide that shows the PotionSeller mini-map point; its roaming and empty damage handling come
 * from Guide.
 */
using WELDAZO.Terraria.Client;
using WELDAZO.Terraria.Entities.Actions;
using Terraria.Enums;

namespace WELDAZO.Terraria.Entities
{
    public class PotionSeller : Guide
    {
        public override MiniMapPointType MiniMapPointType
        {
            get
            {
                return MiniMapPointType.PotionSeller;
            }
        }
        public PotionSeller()
        {
        }
    }
}

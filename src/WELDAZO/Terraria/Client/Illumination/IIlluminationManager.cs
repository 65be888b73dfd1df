/*
 * Contract for giving the lighting system the player, ore positions and light-emitting entities to
 * track.
 */
using WELDAZO.Terraria.Entities;
using Utilities;

namespace WELDAZO.Terraria.Client.Illumination
{
    public interface IIlluminationManager
    {
        void Init(IPlayerClient player);
        void UpdateOres(Vector2i worldPos, bool add);
        void UpdateEmissiveEntities(IEntity entity, bool add);
    }
}

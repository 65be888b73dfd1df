/*
 * Plain holder for a spawn and a respawn world position.
 */
using Utilities;

namespace WELDAZO.Terraria.WorldDatas
{
    public class SpawnPositionInfo
    {
        public Vector2i SpawnPosition;
        public Vector2i RespawnPosition;
    }
}

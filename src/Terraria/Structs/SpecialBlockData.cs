/*
 * Pairs a world position with its special block kind; IWorld's SpecialBlocksAdded event passes
 * lists of these.
 */
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.WorldDatas;
using Terraria.Entities;
using Terraria.Enums;
using Utilities;

namespace Terraria.Structs
{
    public struct SpecialBlockData
    {
        public Vector2i Position;
        public SpecialBlockType SpecialBlockType;
    }
}

/*
 * Writes and reads a door as a fixed 12-byte record: version byte 6, short item id, int world x,
 * int world y, then a state byte that is 0 for closed and 1 for open. Deserialize reads the
 * version byte only to skip it.
 */
using Terraria;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Entities.Tiles;
using UnityEngine;
using Utilities;
using WELDAZO.Utilities;

namespace WELDAZO.Terraria.Serialization{
    public class DoorSerializer {
        /// <summary>
        /// 1 + 2 + 4 + 4 + 1 = 12 bytes; ChunkSerializer sizes the door section from this value.
        /// </summary>
        public static int Size => 12;

        public static void Serialize(Door door, ref byte[] buffer, ref int offset) {
            buffer[offset] = 6;
            offset++;
            offset += ByteConverter.CopyToByteArray((short)door.ItemId, buffer, offset);
            offset += ByteConverter.CopyToByteArray(door.WorldPos.x, buffer, offset);
            offset += ByteConverter.CopyToByteArray(door.WorldPos.y, buffer, offset);
            buffer[offset] = (byte) (door.IsClosed ? 0 : 1);
            offset++;
        }
        
        public static Door Deserialize(byte[] buffer, ref int offset) {
            short itemId = 0;
            int x = 0;
            int y = 0;
            byte dataVersion = buffer[offset];
            offset++;
            offset += ByteConverter.ByteArrayToShort(buffer, offset, ref itemId);
            offset += ByteConverter.ByteArrayToInt(buffer, offset, ref x);
            offset += ByteConverter.ByteArrayToInt(buffer, offset, ref y);
            byte isClosed = buffer[offset];
            offset++;
            // The state is inverted back: a stored 0 yields a closed door.
            return new Door(new Vector2i(x, y), (ItemId) itemId, isClosed == 0);
        }
    }
}

/*
 * Writes and reads an item as an 8-byte record: version byte 6, short item id, int stack count and
 * one byte of backpack id. Deserialize makes a fresh item from ItemSet and then overwrites its
 * stack count and backpack id.
 */
using WELDAZO.Terraria.Items;
using WELDAZO.Utilities;
using UnityEngine;
using Terraria;
using Terraria.Enums;

namespace WELDAZO.Terraria.Serialization {
    public class ItemSerializer {
        public static int Size => 8;

        public static void Serialize(Item item, ref byte[] buffer, ref int offset) {
            
            buffer[offset] = 6;
            offset++;
            offset += ByteConverter.CopyToByteArray((short)item.ItemId, buffer, offset);
            offset += ByteConverter.CopyToByteArray(item.StackCount, buffer, offset);
            // The backpack id is cast to a byte, so only its low 8 bits are stored.
            buffer[offset] = (byte)item.BackpackId;
            offset++;
        }

        public static Item Deserialize(byte[] buffer, ref int offset) {
            
            short id = 0;
            int stackCount = 0;
            byte dataVersion = buffer[offset];
            offset++;
            offset += ByteConverter.ByteArrayToShort(buffer, offset, ref id);
            offset += ByteConverter.ByteArrayToInt(buffer, offset, ref stackCount);
            // The clone is requested with a count of 1, and the stored count replaces it on the
            // next line.
            Item item = ItemSet.GetItemClone((ItemId) id, 1);
            item.StackCount = stackCount;
            item.BackpackId = buffer[offset];
            offset++;
            return item;
        }
    }
}

/*
 * Writes and reads one dropped item as a version byte 6, a nested ItemSerializer record and two
 * float coordinates. Deserialize returns the pair position first, item second.
 */
using System;
using System.Collections.Generic;
using WELDAZO.Terraria.Items;
using WELDAZO.Utilities;
using UnityEngine;
using Terraria;
using Terraria.Enums;
using Random = System.Random;

namespace WELDAZO.Terraria.Serialization {
    public class DropSerializer {
        /// <summary>
        /// 1 version byte + item record + 4 bytes each for x and y; with the current item size of 8
        /// that makes 17.
        /// </summary>
        public static int Size => 1 + ItemSerializer.Size + 4 + 4;
        public static void Serialize(Vector2 pos, Item item, ref byte[] buffer, ref int offset) {
            buffer[offset] = 6;
            offset++;
            ItemSerializer.Serialize(item, ref buffer, ref offset);
            offset += ByteConverter.CopyToByteArray(pos.x, buffer, offset);
            offset += ByteConverter.CopyToByteArray(pos.y, buffer, offset);
        }
        
        public static KeyValuePair<Vector2, Item> Deserialize(byte[] dropBuffer, ref int offset) {
            var x = 0f;
            var y = 0f;
            byte dataVersion = dropBuffer[offset];
            offset++;
            // The nested item record carries its own version byte and moves the shared offset
            // itself.
            Item item = ItemSerializer.Deserialize(dropBuffer, ref offset);
            offset += ByteConverter.ByteArrayToFloat(dropBuffer, offset, ref x);
            offset += ByteConverter.ByteArrayToFloat(dropBuffer, offset, ref y);
            return new KeyValuePair<Vector2, Item>(new Vector2(x, y), item);
        }
    }
}

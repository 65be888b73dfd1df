/*
 * Writes and reads a living creature as a fixed record: version byte 6, short entity id, then four
 * 4-byte floats for x, y, health and max health. Deserialize returns creature data with its
 * position set, not a live creature.
 */
using Terraria;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Tiles;
using WELDAZO.Utilities;
using UnityEngine;
using Terraria.Entities;
using Terraria.Enums;

namespace WELDAZO.Terraria.Serialization {
    public class LivingCreatureSerializer {

        /// <summary>
        /// 1 + 2 + 4*4 = 19 bytes; ChunkSerializer sizes the entity section from this value.
        /// </summary>
        public static int Size => 1 + sizeof(short) + 4 * sizeof(float);
        
        public static void Serialize(ILivingCreature entity, ref byte[] buffer, ref int offset) {

            buffer[offset] = 6;
            offset++;
            offset += ByteConverter.CopyToByteArray((short)entity.EntityId, buffer, offset);
            offset += ByteConverter.CopyToByteArray(entity.TrPosition.x, buffer, offset);
            offset += ByteConverter.CopyToByteArray(entity.TrPosition.y, buffer, offset);
            // Health and max health are read back as floats, so each must take 4 bytes here.
            offset += ByteConverter.CopyToByteArray(entity.LivingCreatureData.Health, buffer, offset);
            offset += ByteConverter.CopyToByteArray(entity.LivingCreatureData.MaxHealth, buffer, offset);
        }
        
        public static LivingCreatureData Deserialize(byte[] buffer, ref int offset) {
            byte dataVersion = buffer[offset];
            offset++;
            short entityId = 0;
            offset += ByteConverter.ByteArrayToShort(buffer, offset, ref entityId);
            float x = 0;
            offset += ByteConverter.ByteArrayToFloat(buffer, offset, ref x);
            float y = 0;
            offset += ByteConverter.ByteArrayToFloat(buffer, offset, ref y);
            float health = 0;
            offset += ByteConverter.ByteArrayToFloat(buffer, offset, ref health);
            float maxHealth = 0;
            offset += ByteConverter.ByteArrayToFloat(buffer, offset, ref maxHealth);
            // The position is set through an initializer because the constructor takes only the id
            // and health values.
            return new LivingCreatureData((EntityId) entityId, health, maxHealth){Position = new Vector2(x, y)};
        }
    }
}

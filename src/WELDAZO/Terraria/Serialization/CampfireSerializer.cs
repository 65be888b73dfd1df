/*
 * Writes a campfire as a fixed record and reads it back in the same field order. The record is a
 * type byte, the item id as a short, the x and y world position as ints, and a burning flag byte.
 * Each call advances the caller's offset past the fields, so records can follow one another in a
 * single buffer.
 */
using WELDAZO.Terraria.Entities.Tiles;
using WELDAZO.Utilities;
using Vector2i = Utilities.Vector2i;

namespace WELDAZO.Terraria.Serialization
{
	public class CampfireSerializer
	{
		public CampfireSerializer()
		{
		}
		
		/// <summary>
		/// 12 bytes: two 4-byte coordinates, a 2-byte id and two single bytes, matching what
		/// Serialize writes.
		/// </summary>
		public static int Size => 4 + 4 + 2 + 1 + 1;
		
		public static void Serialize(Campfire campfire, ref byte[] buffer, ref int offset)
		{
			buffer[offset] = 6;
			offset++;
			offset += ByteConverter.CopyToByteArray((short) campfire.ItemId, buffer, offset);
			offset += ByteConverter.CopyToByteArray(campfire.WorldPos.x, buffer, offset);
			offset += ByteConverter.CopyToByteArray(campfire.WorldPos.y, buffer, offset);
			buffer[offset] = (byte) (campfire.IsBurning ? 1 : 0);
			offset++;
		}

		public static Campfire Deserialize(byte[] buffer, ref int offset)
		{
			short id = 0;
			int   x  = 0;
			int   y  = 0;
			
			byte  type                 = buffer[offset];
			offset += 1;
			offset += ByteConverter.ByteArrayToShort(buffer, offset, ref id);
			offset += ByteConverter.ByteArrayToInt(buffer, offset, ref x);
			offset += ByteConverter.ByteArrayToInt(buffer, offset, ref y);
			byte  isBurningByte        = buffer[offset];
			offset += 1;

			// The type byte and id are read only to move the offset. Any flag byte other than 1
			// means not burning.
			return new Campfire(new Vector2i(x, y), isBurningByte == 1);
		}
	}
}

/*
 * Writes a chest as a header of type byte, item id, world position and a count of non-empty slots,
 * followed by each non-null item through ItemSerializer. Deserialize reverses this: it rebuilds
 * the chest from position and id, then adds each stored item with its stack count and BackpackId.
 * The shared offset ends past the last item.
 */
using System.Linq;
using WELDAZO.Terraria.Entities.Inventory;
using WELDAZO.Terraria.Entities.Tiles;
using WELDAZO.Terraria.Items;
using WELDAZO.Utilities;
using Utilities;
using Vector2i = Utilities.Vector2i;

namespace WELDAZO.Terraria.Serialization
{
	public class ChestSerializer
	{
		public ChestSerializer()
		{
		}

		/// <summary>
		/// Size covers only the fixed header. Each stored item adds its own serialized bytes on
		/// top.
		/// </summary>
		public static int Size => 4 + 4 + 2 + 1 + 1;

		public static void Serialize(Chest chest, ref byte[] buffer, ref int offset)
		{
			buffer[offset] = 6;
			offset++;
			offset += ByteConverter.CopyToByteArray((short) chest.ItemId, buffer, offset);
			offset += ByteConverter.CopyToByteArray(chest.WorldPos.x, buffer, offset);
			offset += ByteConverter.CopyToByteArray(chest.WorldPos.y, buffer, offset);
			// The count is stored in one byte, so it must stay at or below 255. Null slots are
			// neither counted nor written.
			buffer[offset] = (byte) chest.Items.Count(it => it != null);
			offset++;
			for (int i = 0; i < chest.Items.Count; i++)
			{
				if (chest.Items[i] != null)
				{
					ItemSerializer.Serialize(chest.Items[i], ref buffer, ref offset);
				}
			}
		}

		public static Chest Deserialize(byte[] buffer, ref int offset)
		{
			int   x  = 0;
			int   y  = 0;
			short id = 0;

			byte  type                 = buffer[offset];
			offset += 1;
			offset += ByteConverter.ByteArrayToShort(buffer, offset, ref id);
			offset += ByteConverter.ByteArrayToInt(buffer, offset, ref x);
			offset += ByteConverter.ByteArrayToInt(buffer, offset, ref y);
			byte  itemCount            = buffer[offset];
			offset += 1;

			Chest chest = new Chest(new Vector2i(x, y), (ItemId) id);
			// Exactly itemCount items are read back, in the order they were written, which is slot
			// order with empty slots dropped.
			for (int i = 0; i < itemCount; i++)
			{
				Item item = ItemSerializer.Deserialize(buffer, ref offset);
				chest.AddItem(item, item.StackCount, OriginOfItem.Chest, item.BackpackId);
			}

			return chest;
		}
	}
}

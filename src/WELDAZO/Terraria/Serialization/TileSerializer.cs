/*
 * Packs one TileData into a fixed 11-byte record and reads it back in the same field order. Both
 * methods advance a caller-owned offset, so several tiles can be laid out back to back in one
 * buffer.
 */
using Terraria.Enums;
using Terraria.Tiles;
using WELDAZO.Terraria.Tiles;
using WELDAZO.Utilities;

namespace WELDAZO.Terraria.Serialization
{
    public class TileSerializer
    {
        /// <summary>
        /// The record is two 2-byte ids, two decor bytes and five more single bytes: 2+1+2+1+5 =
        /// 11.
        /// </summary>
        public const int Size = 11;

        /// <summary>
        /// The caller must leave at least Size bytes free from offset. On return, offset points
        /// just past this tile's record.
        /// </summary>
        public static void Serialize(TileData tile, ref byte[] buffer, ref int offset)
        {
            offset += ByteConverter.CopyToByteArray((short) tile.TileId, buffer, offset);
            buffer[offset++] = tile.TileDecorId;
            offset += ByteConverter.CopyToByteArray((short) tile.WallId, buffer, offset);
            buffer[offset++] = tile.WallDecorId;
            // Depth is stored in its converted save form; Deserialize reverses this with
            // ConvertDepthFromSave.
            buffer[offset++] = TileDataSerializer.ConvertDepthToSave(tile.Depth);
            buffer[offset++] = (byte) tile.LiquidType;
            buffer[offset++] = (byte) tile.FaceDirection;
            buffer[offset++] = (byte) tile.BrickStyle;
            buffer[offset++] = tile.IsGeneratedByPlayer;
        }

        /// <summary>
        /// Reads fields in exactly the order Serialize wrote them. Any change to one method must be
        /// mirrored in the other, or every later field is misread.
        /// </summary>
        public static TileData Deserialize(byte[] buffer, ref int offset)
        {
            short tileId = 0;
            short wallId = 0;
            offset += ByteConverter.ByteArrayToShort(buffer, offset, ref tileId);
            byte tileDecorId = buffer[offset++];
            offset += ByteConverter.ByteArrayToShort(buffer, offset, ref wallId);
            byte wallDecorId = buffer[offset++];
            byte depth = TileDataSerializer.ConvertDepthFromSave(buffer[offset++]);
            var liquidType = (LiquidType) buffer[offset++];
            var faceDirection = (MoveDirection) buffer[offset++];
            var brickStyle = (BrickStyle) buffer[offset++];
            byte isGeneratedByPlayer = buffer[offset++];
            return new TileData((ItemId) tileId, tileDecorId, (ItemId) wallId, wallDecorId, depth, liquidType,
                faceDirection, brickStyle, isGeneratedByPlayer);
        }
    }
}

/*
 * Writes and reads numbers as little-endian bytes and strings as UTF-8 at an offset in a byte
 * array. Each number call returns its byte count (2, 4 or 8) so callers can advance a running
 * offset; strings store no length, so the reader needs the writer's count.
 */
using System;
using System.Buffers.Binary;
using System.Text;

namespace WELDAZO.Utilities
{
    public static class ByteConverter
    {
        public static int CopyToByteArray(int value, byte[] buffer, int offset)
        {
            // Throws if fewer than 4 bytes remain after offset; e.g. 258 at offset 0 writes 02 01
            // 00 00 and returns 4.
            BinaryPrimitives.WriteInt32LittleEndian(buffer.AsSpan(offset), value);
            return sizeof(int);
        }

        public static int CopyToByteArray(short value, byte[] buffer, int offset)
        {
            BinaryPrimitives.WriteInt16LittleEndian(buffer.AsSpan(offset), value);
            return sizeof(short);
        }

        public static int CopyToByteArray(long value, byte[] buffer, int offset)
        {
            BinaryPrimitives.WriteInt64LittleEndian(buffer.AsSpan(offset), value);
            return sizeof(long);
        }

        public static int CopyToByteArray(float value, byte[] buffer, int offset)
        {
            BinaryPrimitives.WriteSingleLittleEndian(buffer.AsSpan(offset), value);
            return sizeof(float);
        }

        public static int CopyToByteArray(string value, byte[] buffer, int offset)
        {
            // Returns bytes written, not characters: "é" is one char but two bytes. Throws if the
            // buffer lacks room.
            return Encoding.UTF8.GetBytes(value, 0, value.Length, buffer, offset);
        }

        public static int ByteArrayToInt(byte[] buffer, int offset, ref int value)
        {
            value = BinaryPrimitives.ReadInt32LittleEndian(buffer.AsSpan(offset));
            return sizeof(int);
        }

        public static int ByteArrayToShort(byte[] buffer, int offset, ref short value)
        {
            value = BinaryPrimitives.ReadInt16LittleEndian(buffer.AsSpan(offset));
            return sizeof(short);
        }

        public static int ByteArrayToLong(byte[] buffer, int offset, ref long value)
        {
            value = BinaryPrimitives.ReadInt64LittleEndian(buffer.AsSpan(offset));
            return sizeof(long);
        }

        public static int ByteArrayToFloat(byte[] buffer, int offset, ref float value)
        {
            value = BinaryPrimitives.ReadSingleLittleEndian(buffer.AsSpan(offset));
            return sizeof(float);
        }

        /// <summary>
        /// Returns nothing; length must be the count the writer returned, since no terminator or
        /// prefix marks the end.
        /// </summary>
        public static void ByteArrayToString(byte[] buffer, int offset, int length, ref string value)
        {
            value = Encoding.UTF8.GetString(buffer, offset, length);
        }
    }
}

/*
 * Static pools for reusing byte arrays, short arrays and fixed-size memory streams. Each pool is a
 * linked list kept sorted by ascending length. PutBuffer inserts before the first entry at least
 * as long. A Get walks from the front and takes the first entry long enough, which is the smallest
 * one that fits, or allocates a new one when none does. Each list is locked on itself, so the
 * three pools never block each other.
 */
using System.Collections.Generic;
using System.IO;

namespace WELDAZO.Utilities.Buffers
{
	public class BufferPool
	{
		private static LinkedList<byte[]> _byteBuffers = new LinkedList<byte[]>();
		private static LinkedList<short[]> _shortBuffers = new LinkedList<short[]>();
		private static LinkedList<MemoryStream> _memoryStreams = new LinkedList<MemoryStream>();

		public static byte[] GetByteBuffer( long size )
		{
			lock ( _byteBuffers )
			{
				var findBufferInPool = _byteBuffers.First;
				// A returned buffer can be longer than requested. For example, with lengths 64 and
				// 256 pooled, a request for 100 takes the 256 one and leaves 64 in the pool.
				while ( findBufferInPool != null && findBufferInPool.Value.Length < size )
					findBufferInPool = findBufferInPool.Next;

				if ( findBufferInPool == null )
				{
					return new byte[size];
				}

				_byteBuffers.Remove( findBufferInPool );
				return findBufferInPool.Value;
			}
		}

		public static short[] GetShortBuffer( long size )
		{
			lock ( _shortBuffers )
			{
				var findBufferInPool = _shortBuffers.First;
				while ( findBufferInPool != null && findBufferInPool.Value.Length < size )
					findBufferInPool = findBufferInPool.Next;

				if ( findBufferInPool == null )
				{
					return new short[size];
				}

				var result = findBufferInPool.Value;
				_shortBuffers.Remove( findBufferInPool );
				return result;
			}
		}

		public static void PutBuffer( byte[] buffer )
		{
			// Byte buffers are zeroed before they enter the pool, outside the lock, so reused ones
			// come back cleared.
			for ( var i = 0; i < buffer.Length; i++ )
				buffer[i] = 0;

			lock ( _byteBuffers )
			{
				var findBufferInPool = _byteBuffers.First;
				while ( findBufferInPool != null && findBufferInPool.Value.Length < buffer.Length )
					findBufferInPool = findBufferInPool.Next;

				if ( findBufferInPool == null )
				{
					_byteBuffers.AddLast( buffer );
					return;
				}

				_byteBuffers.AddBefore( findBufferInPool, buffer );
			}
		}

		public static void PutBuffer( short[] buffer )
		{
			// Contents are not cleared on this path, so a reused short array still holds its
			// previous values.
			lock ( _shortBuffers )
			{
				var findBufferInPool = _shortBuffers.First;
				while ( findBufferInPool != null && findBufferInPool.Value.Length < buffer.Length )
					findBufferInPool = findBufferInPool.Next;

				if ( findBufferInPool == null )
				{
					_shortBuffers.AddLast( buffer );
					return;
				}

				_shortBuffers.AddBefore( findBufferInPool, buffer );
			}
		}

		public static MemoryStream GetMemoryStreamBuffer( int size )
		{
			lock ( _memoryStreams )
			{
				var findBufferInPool = _memoryStreams.First;
				while ( findBufferInPool != null && findBufferInPool.Value.Length < size )
					findBufferInPool = findBufferInPool.Next;

				// The new stream wraps a fixed array of size bytes and cannot grow past it. Its
				// Length starts at size.
				if ( findBufferInPool == null )
					return new MemoryStream( new byte[size], 0, size, true, true );

				var result = findBufferInPool.Value;
				_memoryStreams.Remove( findBufferInPool );
				// Only the position is reset. The stream keeps the Length it had when it was
				// returned, and that Length is what the search compares.
				result.Seek( 0, SeekOrigin.Begin );
				return result;
			}
		}

		public static void PutBuffer( MemoryStream buffer )
		{
			lock ( _memoryStreams )
			{
				var findBufferInPool = _memoryStreams.First;
				// Streams are ordered by their current Length, not by the size of the array behind
				// them.
				while ( findBufferInPool != null && findBufferInPool.Value.Length < buffer.Length )
					findBufferInPool = findBufferInPool.Next;

				if ( findBufferInPool == null )
				{
					_memoryStreams.AddLast( buffer );
					return;
				}

				_memoryStreams.AddBefore( findBufferInPool, buffer );
			}
		}
	}
}

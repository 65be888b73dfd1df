/*
 * Thread-safe FIFO of change messages built on a ConcurrentQueue. Producers call AddMessage from
 * any thread, and a consumer drains a batch with GetBlockChangedData.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace WELDAZO.Utilities.Buffers
{
	public class ChangesBuffer<T> : IChangesBuffer<T>
	{
		private readonly ConcurrentQueue<T> _changes = new ConcurrentQueue<T>();
		public int Count { get { return _changes.Count; } }

		public void AddMessage( T message )
		{
			_changes.Enqueue( message );
		}

		public IEnumerable<T> GetBlockChangedData()
		{
			// The iterator starts on first enumeration and reads the count at that moment, so it
			// yields at most that many items. Messages added meanwhile wait for the next call, and
			// items are dequeued only as the caller advances.
			var count = _changes.Count;
			for ( int i = 0; i < count && _changes.TryDequeue( out var result ); i++ )
				yield return result;
		}

		public void Clear()
		{
			while ( _changes.Count > 0 )
				_changes.TryDequeue( out global::Utilities.OutHelper<T>.Ignored );
		}
	}
}

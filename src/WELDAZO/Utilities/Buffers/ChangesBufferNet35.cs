/*
 * Same FIFO behaviour as ChangesBuffer, built on a plain Queue with every access taken under the
 * queue's ICollection.SyncRoot lock.
 */
using System.Collections.Generic;

namespace WELDAZO.Utilities.Buffers
{
	public class ChangesBufferNet35<T> : IChangesBuffer<T>
	{
		private readonly Queue<T> _changes = new Queue<T>();

		public int Count { get { lock ( ( (System.Collections.ICollection) _changes ).SyncRoot ) return _changes.Count; } }

		public void AddMessage( T message )
		{
			lock ( ( (System.Collections.ICollection) _changes ).SyncRoot )
				_changes.Enqueue( message );
		}

		public IEnumerable<T> GetBlockChangedData()
		{
			int count;
			lock ( ( (System.Collections.ICollection) _changes ).SyncRoot )
				count = _changes.Count;

			// The count is read once, so messages added during the drain are left for the next
			// call. The inner check ends the loop early if Clear or another consumer emptied the
			// queue.
			for ( int i = 0; i < count; i++ )
			{
				lock ( ( (System.Collections.ICollection) _changes ).SyncRoot )
				{
					if ( _changes.Count == 0 )
						yield break;

					// Because the yield sits inside the lock, the lock stays held while the caller
					// handles each item, until it asks for the next one or disposes the
					// enumerator.
					yield return _changes.Dequeue();
				}
			}
		}

		public void Clear()
		{
			lock ( ( (System.Collections.ICollection) _changes ).SyncRoot )
				_changes.Clear();
		}
	}
}

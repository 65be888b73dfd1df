/*
 * Generic buffer contract: add messages, enumerate the buffered data, clear it, and read the
 * count.
 */
using System.Collections.Generic;

namespace WELDAZO.Utilities.Buffers
{
    public interface IChangesBuffer<T>
    {
        void                  AddMessage(T message);
        IEnumerable<T> GetBlockChangedData();
        void                  Clear();
        int                   Count { get; }
    }
}

/*
 * Thread task that puts one object back into its pool while locked on the pool instance. Complete
 * drops both references. Equal treats any two such tasks for the same object as the same task.
 */
using Utilities.Pool;
using Utilities.ThreadPool;
using WELDAZO.Utilities.ThreadPool;

namespace WELDAZO.Terraria.ThreadTask
{
    public class PutToPoolTask<T> : IThreadTask where T : IPoolable
    {
        private ObjectPool<T> _pool;
        private IPoolable _obj;

        public PutToPoolTask(ObjectPool<T> pool, IPoolable obj, Priority priority)
        {
            _pool = pool;
            _obj = obj;
            Priority = priority;
        }

        public Priority Priority { get; set; }

        public string StackTrace { get; set; }

        public void Execute()
        {
            // The lock is taken on the pool object itself, so it excludes any other code that
            // locks the same pool.
            lock (_pool)
            {
                _pool.Put(_obj);
            }
        }

        public void Complete()
        {
            Dispose();
        }

        public void Dispose()
        {
            _pool = null;
            _obj = null;
        }

        /// <summary>
        /// Only the object is compared, so tasks for the same object match even when their pools
        /// differ.
        /// </summary>
        public bool Equal(IThreadTask task)
        {
            return task is PutToPoolTask<T> other && ReferenceEquals(other._obj, _obj);
        }
    }
}

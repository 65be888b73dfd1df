/*
 * Keeps idle objects on a stack, hands them out and takes them back, and tracks how many are in
 * use. IsCached marks an object as sitting in the pool, which lets Put ignore a second return of
 * the same object. The IPoolActions strategy creates and destroys objects. The pool calls the
 * IPoolable hooks in order: OnPoolInitialize once on creation, OnGetFromPool on each Get and
 * OnPutToPool on each Put.
 */
using System.Collections.Generic;

namespace Utilities.Pool
{
    public class ObjectPool<T> where T : IPoolable
    {
        private readonly Stack<T> _objects = new Stack<T>();
        private readonly int _maxCount;
        private readonly IPoolActions<T> _actions;

        /// <summary>
        /// minCount only applies with prewarm, which creates that many objects up front.
        /// </summary>
        public ObjectPool(int minCount, int maxCount, IPoolActions<T> actions, bool prewarm)
        {
            _maxCount = maxCount;
            _actions = actions;
            if (prewarm)
            {
                for (int i = 0; i < minCount; i++)
                {
                    var obj = Create();
                    obj.IsCached = true;
                    _objects.Push(obj);
                }
            }
        }

        public int Count
        {
            get { return _objects.Count; }
        }

        public int UsedObjects { get; private set; }

        public T Get()
        {
            // LIFO: the most recently returned object is reused first.
            var obj = _objects.Count > 0 ? _objects.Pop() : Create();
            obj.IsCached = false;
            UsedObjects++;
            obj.OnGetFromPool();
            return obj;
        }

        public void Put(IPoolable obj)
        {
            if (obj.IsCached)
            {
                return;
            }

            obj.IsCached = true;
            UsedObjects--;
            obj.OnPutToPool();
            (obj as UnityEngine.Component)?.gameObject.SetActive(false);
            // Returns beyond maxCount are destroyed instead of kept; for example, with maxCount 10
            // and 10 idle objects, an 11th return is destroyed.
            if (_objects.Count < _maxCount)
            {
                _objects.Push((T) obj);
            }
            else
            {
                _actions.Destroy(obj);
            }
        }

        /// <summary>
        /// Destroys only idle objects, so objects still handed out are untouched and UsedObjects is
        /// unchanged.
        /// </summary>
        public void Clear()
        {
            while (_objects.Count > 0)
            {
                _actions.Destroy(_objects.Pop());
            }
        }

        private T Create()
        {
            var obj = _actions.Create();
            obj.OnPoolInitialize();
            return obj;
        }
    }
}

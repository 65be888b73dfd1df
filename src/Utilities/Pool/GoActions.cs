/*
 * Pool actions for Unity components: new instances are prefab clones parented under a container,
 * and destroying one destroys its whole game object.
 */
using UnityEngine;

namespace Utilities.Pool
{
    public class GoActions<T> : IPoolActions<T> where T : Component, IPoolable
    {
        private readonly GameObject _prefab;
        private readonly GameObject _container;

        public GoActions(GameObject prefab, GameObject container)
        {
            _prefab = prefab;
            _container = container;
        }

        public T Create()
        {
            // Returns the T component on the clone, or null if the prefab has none.
            return Object.Instantiate(_prefab, _container.transform).GetComponent<T>();
        }

        public void Destroy(IPoolable obj)
        {
            // The cast throws if obj is not a T.
            Object.Destroy(((T) obj).gameObject);
        }
    }
}

/*
 * Pool actions for plain objects: each instance is built by reflection with the stored constructor
 * arguments, and destroying one calls its Dispose.
 */
using System;

namespace Utilities.Pool
{
    public class NonGOActions<T> : IPoolActions<T> where T : IPoolable
    {
        private readonly object[] _args;

        public NonGOActions(params object[] args)
        {
            _args = args;
        }

        public T Create()
        {
            // Every instance gets the same argument array, and CreateInstance throws unless a
            // constructor matches those arguments.
            return (T) Activator.CreateInstance(typeof(T), _args);
        }

        public void Destroy(IPoolable obj)
        {
            obj.Dispose();
        }
    }
}

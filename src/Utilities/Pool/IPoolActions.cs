/*
 * Creation and destruction strategy that ObjectPool calls to make new objects and to discard
 * surplus ones.
 */
namespace Utilities.Pool
{
    public interface IPoolActions<out T> where T : IPoolable
    {
        T Create();
        void Destroy(IPoolable obj);
    }
}

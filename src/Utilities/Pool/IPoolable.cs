/*
 * Lifecycle hooks for pooled objects: pool setup, taking out, putting back and disposal.
 */
namespace Utilities.Pool
{
    public interface IPoolable
    {
        void OnGetFromPool();
        void OnPutToPool();
        void OnPoolInitialize();
        bool IsCached { get; set; } 
        void Dispose();
    }
}

/*
 * Thread pool task contract: execute, complete, dispose, an Equal check against another task, a
 * settable priority and a stack trace string.
 */
using Utilities.ThreadPool;

namespace WELDAZO.Utilities.ThreadPool
{
    public interface IThreadTask
    {
        void Execute();
        void Complete();
        void Dispose();
        bool Equal(IThreadTask task);
        Priority Priority  { get; set; }
        string   StackTrace { get; set; }
    }
}

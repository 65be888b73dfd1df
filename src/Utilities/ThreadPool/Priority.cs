/*
 * Thread task priorities; High is set to 3, so the value 2 is skipped.
 */
namespace Utilities.ThreadPool
{
    public enum Priority
    {
        MainThread,
        Low,
        High = 3
    }
}

/*
 * A deferred unit of work, queued and later run by calling Execute.
 */
namespace DownloaderCommon.ThreadSafeQueue
{
    public interface IQueueAction
    {
        void Execute();
    }
}

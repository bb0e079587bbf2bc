/*
 * Signature for Completed handlers, which receive the finished output file name.
 */
using DownloaderCommon.CustomEventArgs;

namespace DownloaderCommon.Actions
{
    public delegate void CompletedEventHandler(object sender, CompletedEventArgs e);
}

/*
 * Signature for ProgressChanged handlers, which receive the new progress value.
 */
using DownloaderCommon.CustomEventArgs;

namespace DownloaderCommon.Actions
{
    public delegate void ProgressChangedEventHandler(object sender, ProgressChangedEventArgs e);
}

/*
 * Signature for StateChanged handlers, which receive the new state and any error.
 */
using DownloaderCommon.CustomEventArgs;

namespace DownloaderCommon.Actions
{
    public delegate void StateChangedEventHandler(object sender, StateChangedEventArgs e);
}

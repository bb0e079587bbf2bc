/*
 * Exposes current State and error, with events for state changes and for completion.
 */
using DownloaderCommon.Errors;

namespace DownloaderCommon.Actions
{
    public interface IStatefulProcess : IPlayable
    {
        event StateChangedEventHandler StateChanged;
        event CompletedEventHandler Completed;

        State State { get; }

        IError Error { get; }
    }
}

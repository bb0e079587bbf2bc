/*
 * Immutable carrier of a new state together with the error, if any, that came with it. The error
 * defaults to null when only a state is given.
 */
using System;
using DownloaderCommon.Errors;

namespace DownloaderCommon.CustomEventArgs
{
    public class StateChangedEventArgs : EventArgs
    {
        private readonly State _state;
        private readonly IError _error;

        public StateChangedEventArgs(State state, IError error = null)
        {
            _state = state;
            _error = error;
        }

        public State State { get { return _state; } }
        public IError Error { get { return _error; } }
    }
}

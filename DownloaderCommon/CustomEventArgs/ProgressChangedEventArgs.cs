/*
 * Immutable carrier of a progress value; the action classes send their Progress through it to
 * ProgressChanged subscribers.
 */
using System;

namespace DownloaderCommon.CustomEventArgs
{
    public class ProgressChangedEventArgs : EventArgs
    {
        private readonly double _progress;

        public ProgressChangedEventArgs(double progress)
        {
            _progress = progress;
        }

        public double Progress { get { return _progress; } }
    }
}

/*
 * Carries an untyped completion result; the actions shown pass the output file name and read it
 * back by casting to string.
 */
using System;

namespace DownloaderCommon.CustomEventArgs
{
    public class CompletedEventArgs : EventArgs
    {
        private object _result;

        public CompletedEventArgs(object result)
        {
            _result = result;
        }

        public CompletedEventArgs()
        {
            _result = null;
        }

        public object Result { get { return _result; } }
    }
}

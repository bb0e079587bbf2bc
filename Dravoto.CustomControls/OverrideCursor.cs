using System;
using System.Windows.Input;

namespace Dravoto.CustomControls
{
    /// <summary>
    /// Shows the cursor over the whole application until disposed, then puts back the one that
    /// was shown before. Disposing twice restores once.
    /// </summary>
    public sealed class OverrideCursor : IDisposable
    {
        private readonly Cursor _previous;
        private bool _disposed;

        public OverrideCursor(Cursor cursor)
        {
            _previous = Mouse.OverrideCursor;
            Mouse.OverrideCursor = cursor;
        }

        public void Dispose()
        {
            if (_disposed) return;
            _disposed = true;
            Mouse.OverrideCursor = _previous;
        }
    }
}

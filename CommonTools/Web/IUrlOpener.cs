/*
 * Opens the given Uri; how it is opened is left to implementations.
 */
using System;

namespace Common.Tools.Web
{
    public interface IUrlOpener
    {
        void OpenUrl(Uri uri);
    }
}

/*
 * Declares an interface whose single method hands callers a Uri.
 */
using System;

namespace DataCollection.Services
{
    public interface IConfigUriProvider
    {
        Uri GetConfigUri();
    }
}

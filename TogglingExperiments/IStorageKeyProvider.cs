/*
 * Maps an experiment type to the string key it is stored under.
 */
using System;

namespace Toggling.Experiments
{
    public interface IStorageKeyProvider
    {
        string GetKey(Type experiment);
    }
}

/*
 * Read-only, disposable access to registry values: one GetValue overload per stored type, each
 * taking a default, plus existence checks for keys and subkeys and a bulk read of all values.
 */
using System;

namespace Common.Tools
{
    public interface IReadonlyRegistrySession : IDisposable
    {
        int GetValue(string name, int defaultValue);
        double GetValue(string name, double defaultValue);
        long GetValue(string name, long defaultValue);
        string GetValue(string name, string defaultValue);
        bool GetValue(string name, bool defaultValue);
        byte[] GetValue(string name, byte[] defaultValue);
        bool KeyExists(string name);
        bool HasSubkeys(string parameterName, string parameterValue);
        string[] GetAllValues(string[] defaultValue);
    }
}

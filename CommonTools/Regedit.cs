/*
 * Reads and writes typed values under one registry key, fixed by hive and path. Each session owns
 * the RegistryKey handed to it and closes it on Dispose. A read-only session on an absent key
 * holds null, and its reads then return the defaults passed in.
 */
using System;
using System.Globalization;
using System.Linq;
using Microsoft.Win32;

namespace Common.Tools
{
    // IRegedit over one key of the registry (Microsoft.Win32; Mono keeps an emulated registry of its own).
    public class Regedit : IRegedit
    {
        public Regedit(Hive hive, string path)
        {
            Hive = hive;
            Path = path;
        }

        public string Path { get; }
        public Hive Hive { get; }

        /// <summary>
        /// OpenSubKey gives null for a missing path, and the session still answers reads in that
        /// case.
        /// </summary>
        public IReadonlyRegistrySession OpenReadonlySession() => new RegistrySession(Root().OpenSubKey(Path, false));

        /// <summary>
        /// CreateSubKey makes any missing parts of the path and opens the key writable.
        /// </summary>
        public IRegistrySession OpenSession() => new RegistrySession(Root().CreateSubKey(Path));

        /// <summary>
        /// This path is taken from the hive's root, not from Path.
        /// </summary>
        public bool KeyExists(string path)
        {
            using (var key = Root().OpenSubKey(path))
                return key != null;
        }

        /// <summary>
        /// Hive maps to RegistryHive by member name, so a Hive name that RegistryHive lacks makes
        /// Enum.Parse throw.
        /// </summary>
        RegistryKey Root() => RegistryKey.OpenBaseKey((RegistryHive)Enum.Parse(typeof(RegistryHive), Hive.ToString()), RegistryView.Default);

        class RegistrySession : IRegistrySession
        {
            readonly RegistryKey _key;

            public RegistrySession(RegistryKey key)
            {
                _key = key;
            }

            /// <summary>
            /// Converts with the invariant culture, so a double saved as "0.5" reads back as 0.5 on
            /// any locale.
            /// </summary>
            T Get<T>(string name, T defaultValue)
            {
                var value = _key?.GetValue(name);
                return value == null ? defaultValue : (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
            }

            public int GetValue(string name, int defaultValue) => Get(name, defaultValue);
            public double GetValue(string name, double defaultValue) => Get(name, defaultValue);
            public long GetValue(string name, long defaultValue) => Get(name, defaultValue);
            public string GetValue(string name, string defaultValue) => Get(name, defaultValue);
            public bool GetValue(string name, bool defaultValue) => Get(name, defaultValue);
            public byte[] GetValue(string name, byte[] defaultValue) => Get(name, defaultValue);

            public bool KeyExists(string name)
            {
                using (var key = _key?.OpenSubKey(name))
                    return key != null;
            }

            /// <summary>
            /// True if any direct subkey holds a value named parameterName whose string form equals
            /// parameterValue; false when no key is open.
            /// </summary>
            public bool HasSubkeys(string parameterName, string parameterValue)
            {
                return _key != null && _key.GetSubKeyNames().Any(name =>
                {
                    using (var key = _key.OpenSubKey(name))
                        return key?.GetValue(parameterName)?.ToString() == parameterValue;
                });
            }

            public string[] GetAllValues(string[] defaultValue) =>
                _key == null ? defaultValue : _key.GetValueNames().Select(name => _key.GetValue(name)?.ToString()).ToArray();

            public void SetValue(string name, int value) => _key.SetValue(name, value, RegistryValueKind.DWord);
            /// <summary>
            /// Doubles and bools are stored as strings, which Get converts back on read.
            /// </summary>
            public void SetValue(string name, double value) => _key.SetValue(name, value.ToString(CultureInfo.InvariantCulture));
            public void SetValue(string name, long value) => _key.SetValue(name, value, RegistryValueKind.QWord);
            public void SetValue(string name, string value) => _key.SetValue(name, value);
            public void SetValue(string name, bool value) => _key.SetValue(name, value.ToString());
            public void SetValue(string name, byte[] value) => _key.SetValue(name, value, RegistryValueKind.Binary);
            /// <summary>
            /// With false, deleting a value that is not there raises no error.
            /// </summary>
            public void DeleteValue(string name) => _key.DeleteValue(name, false);

            public void Dispose() => _key?.Dispose();
        }
    }
}

/*
 * Reads and writes string values under a path in HKEY_CURRENT_USER or HKEY_LOCAL_MACHINE. SetValue
 * and GetValue return quietly on an empty name and swallow any exception, so a failure shows only
 * as an unset value or an empty result. GetSubKeys lets exceptions through to the caller.
 */
using System;
using System.Linq;
using Microsoft.Win32;

namespace DataCollection.Services
{
    public class Regedit
    {
        private void Close(RegistryKey registryKey)
        {
            if (registryKey != null)
            {
                registryKey.Close();
                registryKey = null;
            }
        }

        public void SetValue(RegistryHive registryHive, string path, string name, string value)
        {
            if (string.IsNullOrEmpty(name)) 
                return;

            try
            {
                var registryKey = CreateRegistryKey(registryHive);
                registryKey = registryKey.CreateSubKey(path, RegistryKeyPermissionCheck.ReadWriteSubTree);
                if (registryKey != null)
                {
                    registryKey.SetValue(name, value, RegistryValueKind.String);
                    registryKey.Close();
                }
            }
            catch (Exception)
            {
                
            }
        }

        public string GetValue(RegistryHive registryHive, string path, string name)
        {
            string res = string.Empty;
            if (string.IsNullOrEmpty(name)) 
                return string.Empty;

            try
            {
                var registryKey = CreateRegistryKey(registryHive);
                // CreateSubKey opens the path, making it first if it does not exist; ReadSubTree
                // asks only for reading.
                registryKey = registryKey.CreateSubKey(path, RegistryKeyPermissionCheck.ReadSubTree);
                if (registryKey != null)
                {
                    // Convert.ToString turns a missing value (null) into an empty string and any
                    // other value into its text.
                    res = Convert.ToString(registryKey.GetValue(name));
                    registryKey.Close();
                }
            }
            catch (Exception)
            {
            }

            return res;
        }


        public string[] GetSubKeys(RegistryHive registryHive, string path)
        {
            // For a missing path OpenSubKey returns null, and the call then throws instead of
            // returning an empty list.
            return CreateRegistryKey(registryHive).OpenSubKey(path).GetSubKeyNames().ToArray();
        }

        private static RegistryKey CreateRegistryKey(RegistryHive registryHive)
        {
            // Every hive except CurrentUser maps to LocalMachine, ClassesRoot included.
            return registryHive == RegistryHive.CurrentUser
                ? Registry.CurrentUser
                : Registry.LocalMachine;
        }
    }
}

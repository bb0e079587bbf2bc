/*
 * Builds the installed-software list from the machine-wide Uninstall registry key and raises
 * Complete with it. The injected Regedit reads DisplayName from each subkey. Entries whose name is
 * null, empty or whitespace are skipped.
 */
using System.Collections.Generic;
using System.Management;
using DataCollection.Data;
using DataCollection.Services;
using Microsoft.Win32;

namespace DataCollection.Harvests
{
    public class SoftwareInstalledHarvest : Harvest
    {
        private readonly Regedit _regedit;

        public SoftwareInstalledHarvest(Regedit regedit)
        {
            _regedit = regedit;
        }

        public override string Name
        {
            get { return "software_installed"; }
        }

        public override void Start()
        {
            var data = new SoftwareInstalledData();
            data.SoftwareData = GetInstalledSoftware();

            OnComplete(data);
        }

        public List<SoftwareData> GetInstalledSoftware()
        {
            var installedSoftware = new List<SoftwareData>();

            var regPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
            // Only the LocalMachine hive is read, so programs registered under the current user's
            // hive are not listed.
            foreach (var subKey in _regedit.GetSubKeys(RegistryHive.LocalMachine, regPath))
            {
                // Each subkey name is appended to the Uninstall path to address that entry's
                // DisplayName value.
                var installedSoft = _regedit.GetValue(RegistryHive.LocalMachine, regPath + @"\" + subKey, "DisplayName");
                if (!string.IsNullOrWhiteSpace(installedSoft))
                {
                    installedSoftware.Add(new SoftwareData() { Name = installedSoft });
                }
            }

            return installedSoftware;
        }

        private string GetData(ManagementObject obj, string name)
        {
            return obj[name]?.ToString();
        }
    }
}

/*
 * Lists installed memory modules through WMI Win32_PhysicalMemory, one entry per module, for
 * HardwareHarvester's payload.
 */
using System;
using System.Collections.Generic;
using System.Management;
using DataCollection.Data;

namespace DataCollection.Harvests
{
    public class PhysicalMemoryComponentsInfoGetter
    {
        public static List<PhysicalMemoryData> GetPhysicalMemoryComponents()
        {
            var memComps = new List<PhysicalMemoryData>();

            const string query = "SELECT * FROM Win32_PhysicalMemory";
            var searcher = new ManagementObjectSearcher(@"root\CIMV2", query);
            var retObjectCollection = searcher.Get();

            foreach (ManagementObject obj in retObjectCollection)
            {
                // Capacity in bytes over 1024 cubed gives gigabytes, e.g. 8589934592 becomes "8".
                // A null capacity converts to 0 and gives "0".
                memComps.Add(new PhysicalMemoryData
                {
                    BankLabel = GetData(obj, "BankLabel"),
                    CapacityGb = Math.Round(Convert.ToDouble(GetData(obj, "Capacity")) / 1024 / 1024 / 1024, 2).ToString(),
                    Speed = GetData(obj, "Speed")
                });
            }
            return memComps;
        }

        /// <summary>
        /// Null propagation returns null for a property without a value instead of throwing.
        /// </summary>
        private static string GetData(ManagementObject obj, string name)
        {
            return obj[name]?.ToString();
        }
    }
}

/*
 * Maps the version number from Environment.OSVersion to a product name and raises Complete with
 * it. A separate static helper builds a caption-and-version string from WMI.
 */
using System;
using System.Management;
using DataCollection.Data;

namespace DataCollection.Harvests
{
    public class HarvesterWindowsVersion : Harvest
    {
        public override string Name
        {
            get { return "windows_version"; }
        }

        public override void Start()
        {
            var data = new WindowsVersionData() { OsVersion = GetOsVersion() };
            OnComplete(data);
        }

        public string GetOsVersion()
        {
            var major = Environment.OSVersion.Version.Major;

            // Major 6 is split by minor, e.g. 6.1 gives "Windows 7" and 6.3 gives "Windows 8.1". A
            // minor such as 4 falls to the inner default and gives "Unknown".
            switch (major)
            {
                case 5:
                    return "Windows XP";
                case 6:
                    switch (Environment.OSVersion.Version.Minor)
                    {
                        case 0:
                            return "Windows Vista";
                        case 1:
                            return "Windows 7";
                        case 2:
                            return "Windows 8";
                        case 3:
                            return "Windows 8.1";
                        default:
                            return "Unknown";
                    }
                case 10:
                    return "Windows 10";
                default:
                    return "Unknown";
            }
        }

        /// <summary>
        /// Queries Win32_OperatingSystem and joins Caption and Version with a space. If several
        /// rows come back, the last one wins; any WMI failure leaves the empty string.
        /// </summary>
        public static string GetOSVersionAndCaption()
        {
            var res = "";
            var query = "SELECT Caption, Version FROM Win32_OperatingSystem";
            var searcher = new ManagementObjectSearcher(query);
            try
            {
                foreach (ManagementObject os in searcher.Get())
                {
                    var version = os["Version"].ToString();
                    res = os["Caption"].ToString() + " " + version;
                }
            }
            catch
            {
            }
            return res;
        }
    }
}

/*
 * Lists optical drives through a WMI query on Win32_CDROMDrive and raises Complete with them.
 * Description, MediaType and Name are copied as text for each returned instance.
 */
using System.Collections.Generic;
using System.Management;
using DataCollection.Data;

namespace DataCollection.Harvests
{
    public class DrivesHarvester : Harvest
    {
        public override string Name
        {
            get { return "drives"; }
        }
        public override void Start()
        {
            var data = new DrivesData();
            data.DriveData = GetDrivesInfo();

            // Start runs synchronously, so Complete fires before it returns. A WMI exception
            // instead propagates to SafeStart, and no Complete is raised.
            OnComplete(data);
        }


        private List<DriveData> GetDrivesInfo()
        {
            var drives = new List<DriveData>();

            var query = "SELECT Caption, MediaType, Description, Name FROM Win32_CDROMDrive";
            var searcher = new ManagementObjectSearcher("root\\CIMV2", query);
            var retObjectCollection = searcher.Get();

            // Each instance becomes one DriveData; with no drives the payload carries an empty
            // list, not null.
            foreach (ManagementObject obj in retObjectCollection)
            {
                drives.Add(new DriveData
                {
                    Description = obj["Description"].ToString(),
                    MediaType = obj["MediaType"].ToString(),
                    Name = obj["Name"].ToString()
                });
            }
            return drives;
        }
    }
}

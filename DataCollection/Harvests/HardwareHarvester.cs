/*
 * Gathers video adapter, processor, memory and disk details from WMI and raises Complete once with
 * all four lists. The queries run one after another in Start. An exception in any of them escapes
 * before OnComplete, so no partial result is published. Memory comes from
 * PhysicalMemoryComponentsInfoGetter; the other lists are built here through GetData.
 */
using System;
using System.Collections.Generic;
using System.Management;
using DataCollection.Data;

namespace DataCollection.Harvests
{
    public class HardwareHarvester : Harvest
    {
        public override string Name
        {
            get { return "hardware"; }
        }

        public override void Start()
        {
            var data = new HardwareData();
            data.VideoAdapterData = GetVideoAdapters();
            data.ProcessorData = GetProcessors();
            data.PhysicalMemoryData = GetPhysicalMemory();
            data.DiskDriveData = GetDiskDrive();

            OnComplete(data);
        }

        private List<VideoAdapterData> GetVideoAdapters()
        {
            var videoAdapters = new List<VideoAdapterData>();

            var query = "SELECT * FROM Win32_VideoController";
            var searcher = new ManagementObjectSearcher("root\\CIMV2", query);
            var retObjectCollection = searcher.Get();

            foreach (ManagementObject obj in retObjectCollection)
            {
                // AdapterRAM in bytes divided by 1024 twice gives megabytes, e.g. 1073741824
                // becomes "1024". A null value converts to 0 and gives "0".
                videoAdapters.Add(new VideoAdapterData()
                {
                    AdapterRAMMb = Math.Round(Convert.ToDouble(GetData(obj, "AdapterRAM")) / 1024 / 1024, 2).ToString(),
                    Caption = GetData(obj, "Caption"),
                    VideoProcessor = GetData(obj, "VideoProcessor")
                });
            }
            return videoAdapters;
        }

        private List<ProcessorData> GetProcessors()
        {
            var processors = new List<ProcessorData>();

            var query = "SELECT * FROM Win32_Processor";
            var searcher = new ManagementObjectSearcher(@"root\CIMV2", query);
            var retObjectCollection = searcher.Get();

            foreach (ManagementObject obj in retObjectCollection)
            {
                processors.Add(new ProcessorData()
                {
                    Name = GetData(obj, "Name"),
                    NumberOfCores = GetData(obj, "NumberOfCores"),
                    ProcessorId = GetData(obj, "ProcessorId"),
                });
            }
            return processors;
        }

        private List<PhysicalMemoryData> GetPhysicalMemory()
        {
            return PhysicalMemoryComponentsInfoGetter.GetPhysicalMemoryComponents();
        }

        private List<DiskDriveData> GetDiskDrive()
        {
            var diskDrives = new List<DiskDriveData>();

            var query = "SELECT * FROM Win32_DiskDrive";
            var searcher = new ManagementObjectSearcher(@"root\CIMV2", query);
            var retObjectCollection = searcher.Get();

            foreach (ManagementObject obj in retObjectCollection)
            {
                // Size in bytes over 1024 cubed gives gigabytes, e.g. 500107862016 becomes
                // "465.76". A null size converts to 0 and gives "0".
                diskDrives.Add(new DiskDriveData()
                {
                    DeviceID = GetData(obj, "DeviceID"),
                    InterfaceType = GetData(obj, "InterfaceType"),
                    Manufacturer = GetData(obj, "Manufacturer"),
                    Model = GetData(obj, "Model"),
                    SerialNumber = GetData(obj, "SerialNumber"),
                    SizeGb = Math.Round(Convert.ToDouble(GetData(obj, "Size")) / 1024 / 1024 / 1024, 2).ToString()
                });
            }
            return diskDrives;
        }

        /// <summary>
        /// A property with no value comes back as null and ?. passes that null on, so payload
        /// fields may be null.
        /// </summary>
        private string GetData(ManagementObject obj, string name)
        {
            return obj[name]?.ToString();
        }
    }
}

/*
 * Data contracts for what the harvesters produce. Each result type derives from CollectData so it
 * can travel as the Complete event argument. DataContractJsonSerializer then writes its
 * [DataMember] properties as the upload's "data" value. Values are kept as strings, including
 * numbers the harvesters have already rounded and formatted.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace DataCollection.Data
{
    /// <summary>
    /// Filled from Win32_CDROMDrive, one DriveData per returned drive.
    /// </summary>
    [DataContract]
    public class DrivesData :  CollectData
    {
        [DataMember]
        public List<DriveData> DriveData
        {
            get;
            set;
        }
    }

    [DataContract]
    public class DriveData
    {
        [DataMember]
        public string MediaType
        {
            get;
            set;
        }

        [DataMember]
        public string Description
        {
            get;
            set;
        }

        [DataMember]
        public string Name
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Each score is the raw element text from the newest WinSAT formal assessment file, e.g.
    /// CpuScore goes into Processor and SystemScore into BaseScore.
    /// </summary>
    [DataContract]
    public class WindowsRateData : CollectData
    {
        [DataMember]
        public string Processor
        {
            get;
            set;
        }

        [DataMember]
        public string Memory
        {
            get;
            set;
        }

        [DataMember]
        public string Graphics
        {
            get;
            set;
        }

        [DataMember]
        public string GamingGraphics
        {
            get;
            set;
        }

        [DataMember]
        public string PrimaryHardDisk
        {
            get;
            set;
        }

        [DataMember]
        public string BaseScore
        {
            get;
            set;
        }
    }

    [DataContract]
    public class WindowsVersionData : CollectData
    {
        /// <summary>
        /// A product name chosen from the major and minor OS version, or "Unknown".
        /// </summary>
        [DataMember]
        public string OsVersion { get; set; }
    }

    /// <summary>
    /// Deriving from EventArgs lets every payload serve as the argument of
    /// EventHandler&lt;CollectData&gt;.
    /// </summary>
    [DataContract]
    public class CollectData : EventArgs
    {
    }

    [DataContract]
    public class HardwareData : CollectData
    {
        [DataMember]
        public List<VideoAdapterData> VideoAdapterData { get; set; }

        [DataMember]
        public List<ProcessorData> ProcessorData { get; set; }

        [DataMember]
        public List<PhysicalMemoryData> PhysicalMemoryData { get; set; }

        [DataMember]
        public List<DiskDriveData> DiskDriveData { get; set; }
    }

    [DataContract]
    public class VideoAdapterData
    {
        /// <summary>
        /// Megabytes rounded to two places, e.g. an AdapterRAM of 268435456 bytes becomes "256".
        /// </summary>
        [DataMember]
        public string AdapterRAMMb { get; set; }

        [DataMember]
        public string Caption { get; set; }

        [DataMember]
        public string VideoProcessor { get; set; }
    }

    [DataContract]
    public class ProcessorData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string NumberOfCores { get; set; }

        [DataMember]
        public string ProcessorId { get; set; }
    }

    [DataContract]
    public class PhysicalMemoryData
    {
        [DataMember]
        public string BankLabel { get; set; }

        /// <summary>
        /// Gigabytes rounded to two places, e.g. 17179869184 bytes becomes "16".
        /// </summary>
        [DataMember]
        public string CapacityGb { get; set; }

        [DataMember]
        public string Speed { get; set; }
    }

    [DataContract]
    public class DiskDriveData
    {
        [DataMember]
        public string DeviceID { get; set; }

        [DataMember]
        public string InterfaceType { get; set; }

        [DataMember]
        public string Manufacturer { get; set; }

        [DataMember]
        public string Model { get; set; }

        [DataMember]
        public string SerialNumber { get; set; }

        /// <summary>
        /// Gigabytes rounded to two places, computed from the Size property in bytes.
        /// </summary>
        [DataMember]
        public string SizeGb { get; set; }
    }
}

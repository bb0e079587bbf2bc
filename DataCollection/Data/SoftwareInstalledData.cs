/*
 * Payload listing installed programs by DisplayName, one SoftwareData per uninstall entry with a
 * non-blank name.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace DataCollection.Data
{
    [DataContract]
    public class SoftwareInstalledData : CollectData
    {
        [DataMember]
        public List<SoftwareData> SoftwareData { get; set; }
    }

    [DataContract]
    public class SoftwareData
    {
        [DataMember]
        public string Name { get; set; }
    }
}

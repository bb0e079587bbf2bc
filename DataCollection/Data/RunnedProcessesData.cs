/*
 * Payload holding process names, one ProcessData per Win32_Process row, sent under the upload's
 * "data" key.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace DataCollection.Data
{
    [DataContract]
    public class RunnedProcessesData : CollectData
    {
        [DataMember]
        public List<ProcessData> Processes { get; set; }
    }

    [DataContract]
    public class ProcessData
    {
        [DataMember]
        public string Name { get; set; }
    }
}

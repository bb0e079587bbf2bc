/*
 * Envelope of every upload; the DataMember names fix the lowercase JSON keys guid, category and
 * event.
 */
using System.Runtime.Serialization;

namespace DataCollection.Data.Transport
{
    [DataContract]
    public class UploadData
    {
        [DataMember(Name = "guid")]
        public string Guid { get; set; }

        [DataMember(Name = "category")]
        public string Category { get; set; }

        [DataMember(Name = "event")]
        public string Event { get; set; }
    }
}

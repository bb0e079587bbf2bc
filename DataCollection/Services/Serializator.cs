/*
 * Turns objects into JSON text with DataContractJsonSerializer. The upload body is built by
 * splicing the payload's JSON into the envelope's JSON.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;
using DataCollection.Data;
using DataCollection.Data.Transport;
using DataCollection.Harvests;

namespace DataCollection.Services
{
    public class Serializator
    {
        public string Serialize(object entity)
        {
            // Using the runtime type means a derived CollectData is written with its own members,
            // not as the empty base.
            var ser = new DataContractJsonSerializer(entity.GetType());

            using (var memStream = new MemoryStream())
            {
                ser.WriteObject(memStream, entity);
                return Encoding.UTF8.GetString(memStream.ToArray());
            }
        }

        public string SerializeWithData(Guid guid, CollectData data, IHarvest harvest)
        {
            var uploadData = new UploadData
            {
                Category = "user_environment",
                Event = harvest.Name,
                Guid = guid.ToString()
            };


            var uploadDataPart = Serialize(uploadData);
            // The envelope's JSON ends in its closing brace, so inserting at Length - 1 adds a
            // final "data" member. For example, {"category":…,"guid":…} becomes
            // {"category":…,"guid":…,"data":{…}}.
            return uploadDataPart.Insert(uploadDataPart.Length - 1, @",""data"":" + Serialize(data));
        }
    }
}

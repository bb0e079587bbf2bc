/*
 * Posts one serialized upload as UTF-8 JSON to the receiver URL from the config and reports
 * whether the server answered OK. Any exception becomes false, so the caller leaves the harvest
 * unrecorded. This includes the WebException that HttpWebRequest throws for an error status.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using DataCollection.Data;
using DataCollection.Harvests;

namespace DataCollection.Services
{
    public class DataSender
    {
        private readonly string       _dataEndPoint;
        private readonly Serializator _serializator;

        public DataSender(string dataEndPoint, Serializator serializator)
        {
            _dataEndPoint = dataEndPoint;
            _serializator = serializator;
        }

        /// <returns>returns true if created</returns>
        public bool Send(Guid guid, Harvest harvest, CollectData data)
        {
            try
            {
                var status = Post(_dataEndPoint, _serializator.SerializeWithData(guid, data, harvest));
                // Only 200 counts as success; any other status returns false.
                return status == HttpStatusCode.OK;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private HttpStatusCode Post(string uri, string body)
        {
            var request = (HttpWebRequest)WebRequest.Create(new Uri(uri));
            request.Accept = "application/json;charset=utf-8";
            request.ContentType = "application/json;charset=utf-8";
            request.Method = "POST";
            var buffer = new UTF8Encoding().GetBytes(body);

            using (var stream = request.GetRequestStream())
            {
                stream.Write(buffer, 0, buffer.Length);
                // Closing the request stream completes the body before GetResponse sends the
                // request.
                stream.Close();

                using (var webResponse = request.GetResponse())
                {
                    // For a response that is not HTTP, a non-null response stream is taken as
                    // success.
                    if (webResponse is HttpWebResponse)
                        return (webResponse as HttpWebResponse).StatusCode;

                    using (var response = webResponse.GetResponseStream())
                        return response != null ? HttpStatusCode.OK : HttpStatusCode.BadRequest;
                }
            }
        }
    }
}

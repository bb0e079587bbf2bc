using System;
using System.Text;
using Newtonsoft.Json;

namespace Common.Tools
{
    public static class ObjectToBase64EncodedJsonSerializator
    {
        // The object as JSON, its UTF-8 bytes in base64.
        public static string Serialize(object value)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(value)));
        }
    }
}

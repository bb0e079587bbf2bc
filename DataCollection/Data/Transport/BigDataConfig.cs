/*
 * Remote settings that BigDataConfigRequester parses from JSON with Json.NET.
 */
namespace DataCollection.Data.Transport
{
    public class BigDataConfig
    {
        public bool HarvestAllow { get; set; }

        public string ReceiverUrl { get; set; }

        public string[] AllowedHarvesters { get; set; }
    }
}

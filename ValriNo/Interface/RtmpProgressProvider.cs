/*
 * Process-wide table of progress values per Stream, keyed by the text of the stream's hash code. A
 * null stream is ignored when setting and reads as 0 when getting, as does a stream that was never
 * set.
 */
using System.Collections.Generic;
using System.IO;

namespace Interface
{
    public static class RtmpProgressProvider
    {
        private static Dictionary<string, double> stream2progress = new Dictionary<string, double>();

        public static void SetProgress(Stream stream, double progress)
        {
            if (stream != null)
            {
                // Two streams that report the same hash code share one entry and overwrite each
                // other's value.
                string hash = stream.GetHashCode().ToString();
                if (!stream2progress.ContainsKey(hash))
                {
                    stream2progress[hash] = 0;
                }
                stream2progress[hash] = progress;
            }
        }

        public static double GetProgress(Stream stream)
        {
            double progress = 0;
            if (stream != null)
            {
                string hash = stream.GetHashCode().ToString();
                if (stream2progress.ContainsKey(hash))
                {
                    progress = stream2progress[hash];
                }
            }
            return progress;
        }
    }
}

/*
 * An IOException that can also carry a block of tool output text, which RtmpDumpOutput exposes
 * read-only; the text stays empty unless the two-argument constructor sets it.
 */
using System.IO;

namespace AlvaLin
{
    public class RtmpException : IOException
    {
        private string _rtmpDumpOutput = "";
        public RtmpException()
        {
        }

        public RtmpException(string message) : base(message) { }
        public RtmpException(string message, string rtmpDumpOutput) : base(message) 
        {
            _rtmpDumpOutput = rtmpDumpOutput;
        }
        public string RtmpDumpOutput
        {
            get { return _rtmpDumpOutput; }
        }
    }
}

/*
 * Locates the sample tables of one track in an MP4-style file, local or over HTTP, by scanning its
 * first 512 KB for box names rather than walking the box tree. Parse finds the tkhd whose track ID
 * matches, then an hdlr with handler type soun, then reads stsc, stsz and stco in whatever order
 * they follow. ParseAudioTable must run first. GetSampleCountInOneChunkArray then expands the stsc
 * runs into one count per chunk, and CalcChunkSizeArray needs that expanded list to sum sample
 * sizes into chunk sizes. Failures come back as State.ErrorCode values or null, because each
 * method catches its own exceptions.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace TrackDownloaderLib
{
    public class AudioTableParser
    {
        /// <summary>
        /// Number of bytes fetched for the scan; shorter files are rejected, so all three tables
        /// must lie within the first 512 KB.
        /// </summary>
        private const int META_BUFFER_LENGTH = 512 * 1024;

        private UInt32 trackID = 0;
        private String uri = null;
        /// <summary>
        /// Derived from uri in the constructor; ParseAudioTable and GetFileLength use it to choose
        /// the fetch route.
        /// </summary>
        private UriType type = UriType.NOT_DEF;

        /// <summary>
        /// Both counts are set only when ParseAudioTable succeeds, and stay 0 before that.
        /// </summary>
        private int chunkCount = 0;
        private int sampleCount = 0;

        List<int> chunkOffset = null; // offset of video chunks in stream
        /// <summary>
        /// Keys are stsc first-chunk numbers (1-based) and values are samples per chunk. A
        /// duplicate key makes Hashtable.Add throw, which Parse reports as a fatal parse error.
        /// </summary>
        Hashtable sampleCountInOneChunk = null;
        /// <summary>
        /// Holds one entry per chunk; GetSampleCountInOneChunkArray rebuilds it and
        /// CalcChunkSizeArray reads it.
        /// </summary>
        List<int> sampleCountInOneChunkList = null;
        List<int> sampleSize = null; // sizes of one audio frame (for all audio frames)
        long fileSize = 0;

        /// <summary>
        /// Each flag is set as its table is read, and Parse returns success as soon as all three
        /// are true.
        /// </summary>
        bool isStscProcessed = false, isStszProcessed = false, isStcoProcessed = false;
        /// <summary>
        /// Holds the last GetFileLength result seen by ParseAudioTable.
        /// </summary>
        State.ErrorCode generalError = State.ErrorCode.ALL_RIGTH;

        public AudioTableParser(String uri, UInt32 trackID)
        {
            this.uri = uri;
            this.trackID = trackID;

            // Any text containing http or www counts as a remote file, including a local path that
            // happens to contain it. Null or empty leaves NOT_DEF, which makes parsing return
            // VAL_NOT_DEF.
            if (uri == null || uri.Length <= 0)
            { this.type = UriType.NOT_DEF; }
            else if (uri.Contains("http") || uri.Contains("www"))
            { this.type = UriType.HTTP_FILE; }
            else { this.type = UriType.LOCAL_FILE; }

            chunkOffset = new List<int>();

            sampleCountInOneChunk = new Hashtable();
            sampleCountInOneChunkList = new List<int>();

            sampleSize = new List<int>();
        }

        /// <summary>
        /// Returns the live list, not a copy, so a later ParseAudioTable clears what callers hold.
        /// </summary>
        public List<int> GetChunkOffsetArray() { return this.chunkOffset; }

        public List<int> GetSampleSizeArray() { return this.sampleSize; }

        // Result array has same order as ChunkOffset array
        public List<int> GetSampleCountInOneChunkArray()
        {
            // Returns null until a parse has filled both the offsets and the stsc table.
            if (chunkOffset == null || chunkOffset.Count <= 0 ||
                sampleCountInOneChunk == null || sampleCountInOneChunk.Count <= 0)
            { return null; }

            try
            {
                // The same list object is cleared and refilled on each call, so a reference
                // returned earlier changes too.
                sampleCountInOneChunkList.Clear();
                int chunkCount = chunkOffset.Count;

                int[] keysOfHT = new int[sampleCountInOneChunk.Count];
                List<int> tmpDst = new List<int>();
                // Keys are copied out so they can be ordered, since Hashtable enumeration order is
                // unspecified.
                foreach (int key in sampleCountInOneChunk.Keys)
                {
                    tmpDst.Add(key);
                }

                // Selection sort: each pass takes the smallest remaining key and removes it, and
                // the last key is placed after the loop. For example, {5, 1, 3} becomes 1, 3, 5.
                int counter = 0;
                // use simple selection sort
                while (tmpDst.Count > 1)
                {
                    int min = tmpDst[0];
                    for (int i = 0; i < tmpDst.Count; i++)
                    {
                        if (tmpDst[i] < min) { min = tmpDst[i]; }
                    }
                    keysOfHT[counter] = min;
                    tmpDst.Remove(min);
                    counter++;
                }
                keysOfHT[counter] = tmpDst[0];

                // Each run covers the chunks from the current index up to the next run's first
                // chunk minus one, which turns 1-based keys into 0-based positions. With keys 1→10
                // and 4→7 and six offsets, chunks 0–2 get 10 and the final loop gives chunks 3–5
                // the value 7: [10,10,10,7,7,7].
                int processedChunk = 0;
                for (int i = 0; i < keysOfHT.Length - 1; i++)
                {
                    // This bound ignores chunkCount, so keys beyond the number of offsets make the
                    // list longer than chunkOffset; TrackDownloader detects that by comparing
                    // counts.
                    for (; processedChunk < keysOfHT[i + 1] - 1; processedChunk++)
                    {
                        sampleCountInOneChunkList.Add(Convert.ToInt32( sampleCountInOneChunk[keysOfHT[i]] ));
                    }
                }
                // last chunk
                for (; processedChunk < chunkCount; processedChunk++)
                {
                    sampleCountInOneChunkList.Add(Convert.ToInt32( sampleCountInOneChunk[keysOfHT[keysOfHT.Length - 1]] ));
                }
                return sampleCountInOneChunkList;
            }
            catch
            { return null; }
        }
        public int GetChunkCount() { return this.chunkCount; }
        public int GetSampleCount() { return this.sampleCount; }

        /// <summary>
        /// Walks the samples in order, giving each chunk the next N sizes, where N is its expanded
        /// count. Counts [2, 3] with sizes [100, 120, 90, 95, 110] give [220, 295]. Returns null if
        /// the expanded list is empty because GetSampleCountInOneChunkArray has not run, or if the
        /// counts ask for more samples than sampleSize holds, which throws and is caught.
        /// </summary>
        public List<int> CalcChunkSizeArray()
        {
            if (sampleCountInOneChunkList == null || sampleCountInOneChunkList.Count <= 0)
            { return null; }
            try
            {
                List<int> chunkSizes = new List<int>();
                int curSampleCountInPrevChunk = 0;
                int chunkListCount = sampleCountInOneChunkList.Count;
                for (int i = 0; i < chunkListCount; i++)
                {
                    int oneChunkSize = 0;
                    for (int k = 0; k < sampleCountInOneChunkList[i]; k++)
                    {
                        oneChunkSize += sampleSize[curSampleCountInPrevChunk + k];
                    }
                    chunkSizes.Add(oneChunkSize);
                    curSampleCountInPrevChunk += sampleCountInOneChunkList[i];
                }
                return chunkSizes;
            }
            catch
            { return null; }
        }

        /// <summary>
        /// Resets the lists and flags so each call starts afresh, checks the length, reads the head
        /// of the file through the helper for its URI type, and runs Parse. Any Parse failure,
        /// fatal or not, is reported as CAN_NOT_PARSE_META_DATA.
        /// </summary>
        public State.ErrorCode ParseAudioTable()
        {
            if (uri == null || uri.Length <= 0 || this.type == UriType.NOT_DEF)
            { return State.ErrorCode.VAL_NOT_DEF; }
            try
            {
                chunkOffset.Clear(); sampleCountInOneChunk.Clear(); sampleSize.Clear();
                isStscProcessed = isStszProcessed = isStcoProcessed = false;
                generalError = GetFileLength(ref fileSize);
                if (generalError != State.ErrorCode.ALL_RIGTH)
                { return generalError; }

                // Files under 512 KB are rejected before any bytes are read, even if their tables
                // would fit.
                if (fileSize < META_BUFFER_LENGTH)
                { return State.ErrorCode.SMALL_FILE_LENGTH_ERROR; }

                byte[] buffer = null;
                switch (this.type)
                {
                    case UriType.HTTP_FILE:
                        {
                            if ( !ValriNo.Misc.GetByteSequenceFromHttp(uri, 0, META_BUFFER_LENGTH, ref buffer) )
                            { return State.ErrorCode.CAN_NOT_GET_BYTES_FROM_SERVER; }
                            break;
                        }
                    case UriType.LOCAL_FILE:
                        {
                            if ( !ValriNo.Misc.GetByteSequenceFromFile(uri, 0, META_BUFFER_LENGTH, ref buffer) )
                            { return State.ErrorCode.CAN_NOT_GET_BYTES_FROM_DISK; }
                            break;
                        }
                    default: { return State.ErrorCode.VAL_NOT_DEF; }
                }

                if (Parse(buffer) != State.ErrorCode.ALL_RIGTH)
                { return State.ErrorCode.CAN_NOT_PARSE_META_DATA; }

                // Parse can set a flag for a table with zero entries and leave its list empty;
                // this check catches that case.
                if ( chunkOffset == null || chunkOffset.Count <= 0 ||
                     sampleCountInOneChunk == null || sampleCountInOneChunk.Count <= 0 ||
                     sampleSize == null || sampleSize.Count <= 0 )
                { return State.ErrorCode.CAN_NOT_PARSE_META_DATA; }

                // These counts match the list sizes at this moment and are not refreshed if
                // callers later change the lists.
                this.sampleCount = sampleSize.Count;
                this.chunkCount = chunkOffset.Count;

                return State.ErrorCode.ALL_RIGTH;
            }
            catch
            { return State.ErrorCode.PARSING_META_DATA_FATAL_ERROR; }
        }

        /// <summary>
        /// Also stores the length in the fileSize field, while the ref argument is written only on
        /// success. A missing local file makes FileInfo.Length throw, which becomes
        /// LENGTH_FINDING_FATAL_ERROR.
        /// </summary>
        public State.ErrorCode GetFileLength(ref long fileLength)
        {
            if (uri == null || uri.Length <= 0 || this.type == UriType.NOT_DEF)
            { return State.ErrorCode.VAL_NOT_DEF; }
            try
            {
                switch (this.type)
                {
                    case UriType.HTTP_FILE:
                        {
                            // A reported length of zero or less counts as a failure even when the
                            // call itself succeeds.
                            if (!ValriNo.Misc.GetFileLengthFromHttp(uri, ref fileSize) || fileSize <= 0)
                            { return State.ErrorCode.CAN_NOT_GET_FILE_LENGTH_FROM_SERVER; }
                            break;
                        }
                    case UriType.LOCAL_FILE:
                        {
                            System.IO.FileInfo fileInfo = new System.IO.FileInfo(uri);
                            fileSize = fileInfo.Length;
                            if (fileSize <= 0)
                            { return State.ErrorCode.CAN_NOT_GET_FILE_LENGTH_FROM_DISK; }
                            break;
                        }
                    default: { fileSize = 0; return State.ErrorCode.VAL_NOT_DEF; }
                }

                fileLength = fileSize;

                return State.ErrorCode.ALL_RIGTH;
            }
            catch
            { return State.ErrorCode.LENGTH_FINDING_FATAL_ERROR; }
        }

        /// <summary>
        /// Byte-level scan: each 4-character box name is matched by comparing consecutive bytes,
        /// and each nested search starts where the enclosing match was found. All integers are
        /// 32-bit big-endian. When a search ends without all three tables, control returns to the
        /// outer tkhd scan, which keeps looking further on.
        /// </summary>
        private State.ErrorCode Parse(byte[] buffer)
        {
            if (null == buffer || buffer.Length == 0) { return State.ErrorCode.VAL_NOT_DEF; }
            try
            {
                for (int i = 0; i < buffer.Length; i++)
                {
                    if (((char)buffer[i]).Equals('t'))
                    {
                        if (i + 1 >= buffer.Length) { break; }
                        if (((char)buffer[i + 1]).Equals('k'))
                        {
                            if (i + 2 >= buffer.Length) { break; }
                            if (((char)buffer[i + 2]).Equals('h'))
                            {
                                if (i + 3 >= buffer.Length) { break; }
                                if (((char)buffer[i + 3]).Equals('d'))
                                {
                                    // Вычисление номера трека
                                    byte[] trackIDBuf = new byte[] { buffer[i + 16], buffer[i + 17], buffer[i + 18], buffer[i + 19] };
                                    // The track ID sits 16 bytes after the start of the tkhd name,
                                    // past version/flags and the two 32-bit times of a version 0
                                    // header. These four bytes have no bounds check, so a tkhd
                                    // within 20 bytes of the buffer end throws and the catch
                                    // returns PARSING_META_DATA_FATAL_ERROR. Reversing puts
                                    // big-endian bytes into BitConverter's order on a
                                    // little-endian machine, so 00 00 00 02 becomes 2.
                                    Array.Reverse(trackIDBuf);
                                    int trackID = BitConverter.ToInt32(trackIDBuf, 0);

                                    // Tracks with another ID are skipped, and the scan moves on to
                                    // the next tkhd.
                                    if (trackID == this.trackID)
                                    {
                                        // Searches from this tkhd for an hdlr whose handler type,
                                        // 12 bytes after the name (past version/flags and a 4-byte
                                        // field), reads soun.
                                        for (int j = i; j < buffer.Length; j++)
                                        {
                                            if (((char)buffer[j]).Equals('h'))
                                            {
                                                if (j + 1 >= buffer.Length) { break; }
                                                if (((char)buffer[j + 1]).Equals('d'))
                                                {
                                                    if (j + 2 >= buffer.Length) { break; }
                                                    if (((char)buffer[j + 2]).Equals('l'))
                                                    {
                                                        if (j + 3 >= buffer.Length) { break; }
                                                        if (((char)buffer[j + 3]).Equals('r'))
                                                        {
                                                            if (j + 15 >= buffer.Length) { break; }
                                                            if (((char)buffer[j + 12]).Equals('s'))
                                                            {
                                                                if (((char)buffer[j + 13]).Equals('o'))
                                                                {
                                                                    if (((char)buffer[j + 14]).Equals('u'))
                                                                    {
                                                                        if (((char)buffer[j + 15]).Equals('n'))
                                                                        {
                                                                            // From just past the handler type, any stsc, stsz or
                                                                            // stco found is read; other names starting with st
                                                                            // are passed over.
                                                                            for (int k = j + 16; k < buffer.Length; k++)
                                                                            {
                                                                                if (((char)buffer[k]).Equals('s'))
                                                                                {
                                                                                    if (k + 1 >= buffer.Length) { break; }
                                                                                    if (((char)buffer[k + 1]).Equals('t'))
                                                                                    {
                                                                                        if (k + 2 >= buffer.Length) { break; }
                                                                                        if (((char)buffer[k + 2]).Equals('s'))
                                                                                        {
                                                                                            if (k + 3 >= buffer.Length) { break; }
                                                                                            if (((char)buffer[k + 3]).Equals('c'))
                                                                                            {
                                                                                                if (k + 11 >= buffer.Length) { break; }
                                                                                                // stsc holds its entry count 8 bytes after the name,
                                                                                                // then 12-byte entries from offset 12 holding first
                                                                                                // chunk and samples per chunk; the third field of
                                                                                                // each entry is not read.
                                                                                                byte[] scnBuf = new byte[] { buffer[k + 8], buffer[k + 9], buffer[k + 10], buffer[k + 11] };
                                                                                                Array.Reverse(scnBuf);
                                                                                                int stscNumber = BitConverter.ToInt32(scnBuf, 0);

                                                                                                for (int m = 0; m < stscNumber; m++)
                                                                                                {
                                                                                                    // Entry m spans offsets 12+12m to 24+12m from the
                                                                                                    // name, so it is read only if it ends inside the
                                                                                                    // buffer; for m = 0 that needs k + 24 ≤
                                                                                                    // buffer.Length.
                                                                                                    if (k + 12 * (m + 2) > buffer.Length) { break; }
                                                                                                    byte[] firstChunkBuf = new byte[] { buffer[k + 12 * (m + 1) + 0], buffer[k + 12 * (m + 1) + 1], buffer[k + 12 * (m + 1) + 2], buffer[k + 12 * (m + 1) + 3] };
                                                                                                    Array.Reverse(firstChunkBuf);
                                                                                                    int firstChunk = BitConverter.ToInt32(firstChunkBuf, 0);

                                                                                                    byte[] spcBuf = new byte[] { buffer[k + 16 + m * 12 + 0], buffer[k + 16 + m * 12 + 1], buffer[k + 16 + m * 12 + 2], buffer[k + 16 + m * 12 + 3] };
                                                                                                    Array.Reverse(spcBuf);
                                                                                                    int samplesPerChunk = BitConverter.ToInt32(spcBuf, 0);

                                                                                                    sampleCountInOneChunk.Add(firstChunk, samplesPerChunk);
                                                                                                }
                                                                                                this.isStscProcessed = true;
                                                                                                // Success returns at once, so a later box with the
                                                                                                // same name for another track is never read.
                                                                                                if (this.isStcoProcessed && this.isStscProcessed && this.isStszProcessed) return State.ErrorCode.ALL_RIGTH;
                                                                                            }
                                                                                            else if (((char)buffer[k + 3]).Equals('z'))
                                                                                            {
                                                                                                if (k + 11 >= buffer.Length) { break; }
                                                                                                // In stsz, the default sample size at offset 8 must
                                                                                                // be 0, meaning per-sample sizes follow; a constant
                                                                                                // size is rejected. The count at offset 12 and the
                                                                                                // sizes from offset 16 are read next.
                                                                                                byte[] sampleBuf = new byte[] { buffer[k + 8], buffer[k + 9], buffer[k + 10], buffer[k + 11] };
                                                                                                Array.Reverse(sampleBuf);
                                                                                                int sampleSizeValue = BitConverter.ToInt32(sampleBuf, 0);
                                                                                                if (sampleSizeValue == 0)
                                                                                                {
                                                                                                    byte[] snBuf = new byte[] { buffer[k + 12], buffer[k + 13], buffer[k + 14], buffer[k + 15] };
                                                                                                    Array.Reverse(snBuf);
                                                                                                    int stszNumber = BitConverter.ToInt32(snBuf, 0);

                                                                                                    for (int m = 0; m < stszNumber; m++)
                                                                                                    {
                                                                                                        // Reading stops where the buffer ends, so sampleSize
                                                                                                        // can hold fewer entries than the count states, and
                                                                                                        // the flag below is still set.
                                                                                                        if (k + 20 + m * 4 >= buffer.Length) { break; }
                                                                                                        byte[] sizeBuf = new byte[] { buffer[k + 16 + m * 4 + 0], buffer[k + 16 + m * 4 + 1], buffer[k + 16 + m * 4 + 2], buffer[k + 16 + m * 4 + 3] };
                                                                                                        Array.Reverse(sizeBuf);
                                                                                                        this.sampleSize.Add(BitConverter.ToInt32(sizeBuf, 0));
                                                                                                    }
                                                                                                }
                                                                                                else { return State.ErrorCode.CAN_NOT_PARSE_META_DATA; }

                                                                                                this.isStszProcessed = true;
                                                                                                if (this.isStcoProcessed && this.isStscProcessed && this.isStszProcessed) return State.ErrorCode.ALL_RIGTH;
                                                                                            }
                                                                                        }
                                                                                        else if (((char)buffer[k + 2]).Equals('c'))
                                                                                        {
                                                                                            if (k + 3 >= buffer.Length) { break; }
                                                                                            if (((char)buffer[k + 3]).Equals('o'))
                                                                                            {
                                                                                                if (k + 11 >= buffer.Length) { break; }
                                                                                                // stco holds its entry count at offset 8, then
                                                                                                // 32-bit chunk offsets from offset 12; as with stsz,
                                                                                                // entries cut off by the buffer end are dropped.
                                                                                                byte[] ccnBuf = new byte[] { buffer[k + 8], buffer[k + 9], buffer[k + 10], buffer[k + 11] };
                                                                                                Array.Reverse(ccnBuf);

                                                                                                int stcoNumber = BitConverter.ToInt32(ccnBuf, 0);

                                                                                                for (int m = 0; m < stcoNumber; m++)
                                                                                                {
                                                                                                    if (k + 16 + m * 4 >= buffer.Length) { break; }
                                                                                                    byte[] coBuf = new byte[] { buffer[k + 12 + m * 4 + 0], buffer[k + 12 + m * 4 + 1], buffer[k + 12 + m * 4 + 2], buffer[k + 12 + m * 4 + 3] };
                                                                                                    Array.Reverse(coBuf);

                                                                                                    this.chunkOffset.Add(BitConverter.ToInt32(coBuf, 0));
                                                                                                }
                                                                                                this.isStcoProcessed = true;
                                                                                                if (this.isStcoProcessed && this.isStscProcessed && this.isStszProcessed) { return State.ErrorCode.ALL_RIGTH; }
                                                                                            }
                                                                                        }
                                                                                    }
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Reached when the scan runs out of bytes; if only some of the tables were found,
                // the result is CAN_NOT_PARSE_META_DATA.
                if (this.isStcoProcessed && this.isStscProcessed && this.isStszProcessed) { return State.ErrorCode.ALL_RIGTH; }
                else { return State.ErrorCode.CAN_NOT_PARSE_META_DATA; }//return parsed data
            }
            catch
            { return State.ErrorCode.PARSING_META_DATA_FATAL_ERROR; }
        }

        /// <summary>
        /// Chosen once in the constructor from the text of the URI.
        /// </summary>
        public enum UriType
        {
            NOT_DEF = 0,
            HTTP_FILE = 1,
            LOCAL_FILE = 2
        }
    }
}

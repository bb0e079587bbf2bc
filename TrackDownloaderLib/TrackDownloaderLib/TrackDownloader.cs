/*
 * Turns one track of the file at a QualityInfo URL into chunk offsets, chunk sizes, per-sample
 * sizes and a total byte count. Open runs ConfigThreadModel, which parses the tables with a new
 * AudioTableParser and then calls ConfigThreads. ConfigThreads pulls the lists in a fixed order,
 * because chunk sizes are computed from the expanded samples-per-chunk list. The properties return
 * the parser's own lists and stay null until configuration reaches them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using AlvaLin;

namespace TrackDownloaderLib
{
    public class TrackDownloader
    {
        private String videoUrl = null;

        private int[] fileStartPos = null; // starting position of each chunk in file

        private int chunkCount = 0;
        private int sampleCount = 0;
        /// <summary>
        /// Set by ConfigThreadModel and kept so CalcTotalAudioSize can check that it is present.
        /// </summary>
        private AudioTableParser parser = null;

        private List<int> chunkSizeArr = null;
        private List<int> chunkOffsetArr = null;
        private List<int> sampleSizesArr = null;
        private List<int> samplesToChunkArr = null;

        /// <summary>
        /// Positions each chunk would occupy if chunks were packed end to end: start inclusive, end
        /// exclusive.
        /// </summary>
        private List<int> newStartPos = null;
        private List<int> newFinalPos = null;

        private int totalAudioSize = 0;
        private int fullFileSize = 0;

        /// <summary>
        /// Defaults to the audio track type value; the constructor always replaces it.
        /// </summary>
        private UInt32 trackID = (uint)FM_TrackType.FM_TRACK_AUDIO;

        public List<int> StartPosition { get { return this.chunkOffsetArr; } }
        public List<int> ChunkSize { get { return this.chunkSizeArr; } }
        /// <summary>
        /// Backed by the int sum of chunk sizes.
        /// </summary>
        public long TotalSize { get { return this.totalAudioSize; } }
        public List<int> SampleSizeInfo { get { return this.sampleSizesArr; } }

        #region Constructor
        public TrackDownloader(QualityInfo vLinkInfo, UInt32 trackID)
        {
            this.videoUrl = vLinkInfo.m_url;
            this.trackID = trackID;
        }
        #endregion

        /// <summary>
        /// Chunk sizes [220, 295] give starts [0, 220] and ends [220, 515].
        /// </summary>
        private State.ErrorCode CalcNewPositions()
        {
            if (chunkSizeArr == null || chunkSizeArr.Count <= 0)
            { return State.ErrorCode.VAL_NOT_DEF; }
            try
            {
                newStartPos = new List<int>();
                newFinalPos = new List<int>();
                int start = 0;
                for (int i = 0; i < chunkSizeArr.Count; i++)
                {
                    newStartPos.Add(start);
                    newFinalPos.Add(start+chunkSizeArr[i]);

                    start += chunkSizeArr[i];
                }
                return State.ErrorCode.ALL_RIGTH;
            }
            catch
            { return State.ErrorCode.CAN_NOT_CALC_NEW_POSITIONS; }
        }

        private State.ErrorCode ConfigThreadModel()
        {
            if (this.videoUrl == null || this.videoUrl.Length <= 0)
            { return State.ErrorCode.VAL_NOT_DEF; }
            try
            {
                parser = new AudioTableParser(this.videoUrl, trackID);

                State.ErrorCode errResult;
                // Parser error codes pass through unchanged, while any later failure becomes
                // CAN_NOT_CONFIG_THREADS.
                if ((errResult = parser.ParseAudioTable() ) != State.ErrorCode.ALL_RIGTH)
                { return errResult; }

                if (ConfigThreads(this.parser) != 0)
                { return State.ErrorCode.CAN_NOT_CONFIG_THREADS; }

                return State.ErrorCode.ALL_RIGTH;
            }
            catch
            { return State.ErrorCode.CAN_NOT_CONFIG_THREADS; }
        }

        /// <summary>
        /// Returns 0 on success and 1 at the first failed or empty step.
        /// GetSampleCountInOneChunkArray has to run before CalcChunkSizeArray, which reads the list
        /// it fills.
        /// </summary>
        private int ConfigThreads(AudioTableParser parser)
        {
            if (parser == null) { return 1; }
            try
            {
                chunkCount = parser.GetChunkCount();
                if (chunkCount <= 0) { return 1; }
                this.fileStartPos = new int[chunkCount];

                chunkOffsetArr = parser.GetChunkOffsetArray();
                if (chunkOffsetArr == null || chunkOffsetArr.Count <= 0) { return 1; }

                samplesToChunkArr = parser.GetSampleCountInOneChunkArray();
                if (samplesToChunkArr == null || samplesToChunkArr.Count <= 0) { return 1; }

                chunkSizeArr = parser.CalcChunkSizeArray();
                if (chunkSizeArr == null || chunkSizeArr.Count <= 0) { return 1; }

                sampleSizesArr = parser.GetSampleSizeArray();
                if (sampleSizesArr == null || sampleSizesArr.Count <= 0) { return 1; }

                if (CalcTotalAudioSize(ref totalAudioSize) != 0) { return 1; }

                // Это проверка. Её мы обязаны пройти по любому
                if (chunkOffsetArr.Count != chunkSizeArr.Count)
                { return 1; }

                sampleCount = parser.GetSampleCount();
                if (sampleCount <= 0) { return 1; }

                if (CalcNewPositions() != State.ErrorCode.ALL_RIGTH)
                { return 1; }

                return 0;
            }
            catch
            { return 1; }
        }

        /// <summary>
        /// Sums chunk sizes into size and resets it to 0 on an exception; returns 0 on success and
        /// 1 otherwise.
        /// </summary>
        private int CalcTotalAudioSize(ref int size)
        {
            if (parser == null || chunkSizeArr == null || chunkSizeArr.Count <= 0)
            { return 1; }
            try
            {
                size = 0;
                foreach (int chunkSize in chunkSizeArr)
                { size += chunkSize; }
                return 0;
            }
            catch
            { size = 0; return 1; }
        }

        public Boolean Open()
        {
            Boolean resultBool = true;
            try
            {
                // Инициализация модели загрузки.
                // Парсинг меты для вычисления позиций и размеров чанков.
                if (ConfigThreadModel() != State.ErrorCode.ALL_RIGTH)
                    { resultBool = false; }

                // Runs even when configuration failed; the result is whole kilobytes, truncated,
                // so 1,500,000 bytes gives 1464.
                fullFileSize = (int)(totalAudioSize / 1024.0);
            }
            catch
            { resultBool = false; }

            return resultBool;
        }
    }
}

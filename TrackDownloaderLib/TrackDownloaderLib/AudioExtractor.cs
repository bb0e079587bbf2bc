/*
 * Extracts one audio track from a downloaded file into an mp3, ipod or ogg container and returns
 * an ErrorCodes value as uint. The public entry that takes QualityInfo chooses the path. AAC audio
 * from a FormatPfl source goes to AddAACHeader, which takes the track's codec format from a
 * freshly downloaded head of the remote stream, then remuxes the encoded sample bytes of infile
 * packet by packet using the sizes in trackInfo.DemuxInfo. Every other case opens infile as a
 * media source, disables tracks of other types and has a VideoConverter write the chosen track,
 * polling until it finishes. ProcessFormatBSTR maps the codec ID to the container name on both
 * paths.
 */
using System;
using System.Linq;
using System.IO;

using AlvaLin;

using FMMediaSourceLib;
using FMMediaFormatsLib;
using FMVideoConverterLib;

namespace TrackDownloaderLib
{
    public static class AudioExtractor
    {
        // Add AAC header for encoded AAC data
        private static uint AddAACHeader(string url, string infile, string outfile, TrackDownloadInfo trackInfo, CodecID codecID)
        {
            // infile is read from its start as back-to-back samples, one per SampleSizeInfo entry
            // and in that order, with no other framing expected.
            using (FileStream fs = new FileStream(infile, FileMode.Open, FileAccess.Read))
            {
                // Download small portion of the stream (with header) from the source
                string headerPath = DownloadHeader(url);

                // Load the file into the Media Source
                MediaSourceFile mSource = new MediaSourceFile();
                if (mSource.Open(headerPath) != (uint)ErrorCodes.ERR_SUCCESS) return (uint)ErrorCodes.MDS_OPEN;

                // Create the output media format
                IFormatCodecBase trackFormat = mSource.GetTrackCodecFormat((int)trackInfo.TrackType, (int)trackInfo.TrackNumber);
                trackFormat.IsUseExtraData = 1;

                FormatFile outFormat = new FormatFile();
                // The only caller passes AAC here, so this resolves to "ipod".
                outFormat.FormatBSTR = ProcessFormatBSTR(codecID); // set container format to MP3/AAC

                // Create output file
                FMMuxer fmMuxer = new FMMuxer();
                fmMuxer.SetFileFormat(outFormat);
                fmMuxer.SetTrackFormat((int)trackInfo.TrackType, (int)trackInfo.TrackNumber, trackFormat);
                if (fmMuxer.Create(outfile) != (uint)ErrorCodes.ERR_SUCCESS) return (uint)ErrorCodes.VC_CREATE;

                for (int pos = 0; pos < trackInfo.DemuxInfo.SampleSizeInfo.Count; pos++)
                {
                    int packetSize = trackInfo.DemuxInfo.SampleSizeInfo[pos];
                    // Checked before allocating: a negative size, or one larger than the bytes
                    // left, fails with UNB_READ. For example, a 1000-byte file at position 900
                    // with packetSize 200 fails because 200 > 100.
                    if (packetSize < 0 || packetSize > fs.Length - fs.Position) return (uint)ErrorCodes.UNB_READ;

                    byte[] data = new byte[packetSize];
                    if (fs.Read(data, 0, packetSize) != packetSize) return (uint)ErrorCodes.UNB_READ;
                    MediaDataPacket packetToNew = new MediaDataPacket();
                    packetToNew.PutPacketData(data);
                    // Packets carry no timestamp (Time is long.MinValue, Duration 0) and each one
                    // is flagged as a keyframe, so the muxer receives them in file order with no
                    // timing.
                    packetToNew.Time = long.MinValue;
                    packetToNew.Duration = 0;
                    packetToNew.Flags = (int)MediaDataPacketFlags.MDP_FLAGS_KEYFRAME;
                    // TrackID takes the track type value, not trackInfo.TrackNumber.
                    packetToNew.TrackID = (int)trackInfo.TrackType;

                    fmMuxer.WritePacket(packetToNew);
                }

                // The muxer is closed before the source, and the temporary header file is removed
                // last, once nothing reads it.
                fmMuxer.Close();
                mSource.Close();
                File.Delete(headerPath);
            }
            return (uint)ErrorCodes.ERR_SUCCESS;
        }
        /// <summary>
        /// Copies the response body of url into a new temporary file until at least 512 KB are
        /// written or the stream ends, and returns its path for the caller to delete.
        /// </summary>
        private static string DownloadHeader(string url)
        {
            int totalReadBytes = 0;
            int minSize = 512 * 1024; // set min size to 512K
            // GetTempFileName creates an empty file, which is why the output stream can open it
            // with FileMode.Open.
            string headerPath = System.IO.Path.GetTempFileName();

            var req = GlobalSettings.HttpGen.Instance().CreateRequest(url, true);
            using (var resp = GlobalSettings.HttpGen.Instance().GetResponse(req))
            using (var responseStream = resp.GetResponseStream())
            {
                byte[] buffer = new byte[512 * 1024];
                int readBytes = 0;

                // The size test comes after Read, so once the minimum is reached one more chunk is
                // read and dropped. With short reads the file can pass 512 KB: five 100 KB reads
                // give 500 KB, a sixth raises it to 600 KB, and then the loop ends.
                using (FileStream fsOut = new FileStream(headerPath, FileMode.Open, FileAccess.Write))
                    while ((readBytes = responseStream.Read(buffer, 0, buffer.Length)) != 0 && totalReadBytes < minSize)
                    {
                        fsOut.Write(buffer, 0, readBytes);
                        totalReadBytes += readBytes;
                    }
            }
            return headerPath;
        }

        /// <summary>
        /// Uses the caller's mSource and opens it on infile. Returns MDS_OPEN if opening fails and
        /// UNB_READ if Save fails.
        /// </summary>
        public static uint ExtractAudioTrack(string infile, string outfile, TrackDownloadInfo trackInfo, CodecID codecID, MediaSourceFile mSource)
        {
            uint errorCode = (uint)ErrorCodes.ERR_SUCCESS;

            using (FileStream fs = new FileStream(infile, FileMode.Open, FileAccess.Read))
            {
                // Load the file into the Media Source
                if (mSource.Open(infile) != (uint)ErrorCodes.ERR_SUCCESS)
                    errorCode = (uint)ErrorCodes.MDS_OPEN;

                if (errorCode == (uint)ErrorCodes.ERR_SUCCESS)
                {
                    IFormatCodecBase trackFormat = mSource.GetTrackCodecFormat((int)trackInfo.TrackType, (int)trackInfo.TrackNumber);
                    // The returned extra data is discarded.
                    trackFormat.GetExtraData();  //refresh track format
                    trackFormat.IsUseExtraData = 1;

                    // Disable all tracks except required
                    int trackCount = mSource.GetTrackCount((int)TrackType.TT_MASK);

                    // Only tracks whose type differs are disabled; other tracks of the same type
                    // stay enabled.
                    for (int trackNum = 0; trackNum < trackCount; trackNum++)
                    {
                        int trackType = 0;
                        int trackIndex = 0;
                        mSource.GetTrackIndex(trackNum, out trackType, out trackIndex);

                        if (trackType != (int)trackInfo.TrackType)
                            mSource.SetTrackEnabled(trackType, trackIndex, (int)FMMBCConstants.FM_FALSE);
                    }

                    mSource.SetTrackCompressed((int)trackInfo.TrackType, (int)trackInfo.TrackNumber, (int)FMMBCConstants.FM_TRUE);

                    FormatFile outFormat = new FormatFile();
                    outFormat.FormatBSTR = ProcessFormatBSTR(codecID); // set container format to MP3/AAC

                    // Create output file
                    VideoConverter converter = new VideoConverter();
                    converter.SetFileFormat(outFormat);
                    converter.SetTrackFormat((int)trackInfo.TrackType, (int)trackInfo.TrackNumber, trackFormat);
                    converter.SetSource(mSource);
                    // A negative Progress is taken as the end of saving; the loop polls every 100
                    // ms and has no timeout.
                    if (converter.Save(outfile) != (uint)ErrorCodes.ERR_SUCCESS)
                    {
                        errorCode = (uint)ErrorCodes.UNB_READ;
                    }
                    else
                    {
                        // Wait until saving is finished
                        while (converter.Progress >= 0)
                            System.Threading.Thread.Sleep(100);
                    }
                }
                return errorCode;
            }
        }

        /// <summary>
        /// The exception for an unmapped codec is not caught by either extraction method, so it
        /// reaches their caller.
        /// </summary>
        private static string ProcessFormatBSTR(CodecID codecID)
        {
            string formatBSTR = null;
            switch (codecID)
            {
                case CodecID.CID_MP4A_OBJECT_TYPE_MP3:
                case CodecID.CID_MP4A_OBJECT_TYPE_MP3_PARSED:
                case CodecID.CID_MP4A_OBJECT_TYPE_AAC_DECODER_SPECIFIC:
                    formatBSTR = "mp3";
                    break;
                case CodecID.CID_MP4A_OBJECT_TYPE_AAC:
                    formatBSTR = "ipod";
                    break;
                case CodecID.CID_MP4A_OBJECT_TYPE_OGG_VORBIS_DECODER_SPECIFIC:
                    formatBSTR = "ogg";
                    break;
                default:
                    throw new Exception("Unsupported codec ID : " + codecID);
            }
            return formatBSTR;
        }

        public static uint ExtractAudioTrack(string infile, string outfile, QualityInfo qInfo, TrackDownloadInfo trackInfo)
        {
            uint errorCode = (uint)ErrorCodes.ERR_SUCCESS;
            // Only AAC from a FormatPfl source takes the remux path; AAC from any other format
            // uses the converter.
            if (qInfo.m_formatType == FormatType.FormatPfl && qInfo.m_audio.CodecID == CodecID.CID_MP4A_OBJECT_TYPE_AAC)
            {
                errorCode = AddAACHeader(qInfo.m_url, infile, outfile, trackInfo, qInfo.m_audio.CodecID);
            }
            else
            {
                MediaSourceFile mSource = new MediaSourceFile();
                errorCode = AudioExtractor.ExtractAudioTrack(infile, outfile, trackInfo, qInfo.m_audio.CodecID, mSource);
            }

            return errorCode;
        }
    }
}

/*
 * Probes a single media link for liveness, size and stream parameters and returns a DetectResult
 * for Detector to merge. The normal probe sends HEAD requests for HTTP links, or runs an RTMP
 * stream until its dump output is ready. The FFMpeg probe downloads the start of the file into a
 * temp file, opens it with the media source to read its tracks and grabs a preview frame. RTMP and
 * FFMpeg probes share one static lock, so across all workers only one of them runs at a time,
 * while HEAD probes run in parallel.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Threading;
using System.Drawing;
using FMMediaSourceLib;
using FMMediaFormatsLib;
using FMMediaUtilsLib;
using FMTransformBaseLib;
using AlvaLin;

namespace ValriNo
{
    public static class DetectorHelper
    {
        /// <summary>
        /// Updates each link's protocol field in place through the ref overload.
        /// </summary>
        public static void AssignProtocol(SingleVideoInfo vInfo)
        {
            foreach (QualityInfo q in vInfo.VideoLink)
            {
                AssignProtocol(ref q.m_protocol, q.m_url);
            }
        }

        public static void AssignProtocol(ref Protocol protocol, string url)
        {
            if (Regex.Match(url, @"^https?://").Success)
            {
                protocol = Protocol.HTTP;
            }
            else if (Regex.Match(url, @"^rtmp.?://").Success)
            {
                protocol = Protocol.RTMP;
            }
        }
        

        //Helpers
        static object m_lock = new object();


        /// <summary>
        /// Per-link outcome handed back to Detector. isAlive false makes Detector drop the link;
        /// duration and preview are filled only by the FFMpeg probe.
        /// </summary>
        internal class DetectResult
        {
            internal bool isAlive;
            internal QualityInfo QualityInfo;
            internal long duration;
            internal Bitmap preview;
        }

		
        /// <summary>
        /// HTTP links get up to ten HEAD attempts with timeouts of 1 s, 2 s and so on up to 10 s,
        /// at most 55 s in all. Probing stops at the first success, and isAlive reflects the last
        /// attempt. A link whose protocol is neither HTTP nor RTMP comes back alive without any
        /// probe.
        /// </summary>
        internal static DetectResult ProcessNormalDetect(QualityInfo info)
        {
            DetectResult detectResult= new DetectResult()
            {
                isAlive = true,
                QualityInfo = info
            };
            if (info.m_protocol == Protocol.HTTP)
            {
                for (int i = 1; i <= 10; ++i)
                {
                    if (SizeDetectRequestSucceeded(info, detectResult, i))
                    {
                        break;
                    }
                }
            }
            else if (info.m_protocol == Protocol.RTMP)
            {
                ProcessRTMPDetect(info, detectResult);                
            }
            return detectResult;
        }
        /// <summary>
        /// Each call resets isAlive, so an earlier failed attempt doesn't stick once a later one
        /// succeeds. ContentLength is stored as is, which is -1 when the server sends no length.
        /// </summary>
        private static bool SizeDetectRequestSucceeded(QualityInfo info, DetectResult detectResult, int trial)
        {
            HttpWebRequest req = GlobalSettings.HttpGen.Instance().CreateRequest(info.m_url, SerializeableCookie.Convert(info.m_cookie));
            req.Timeout = trial * 1000;
            req.Method = "HEAD";
            HttpWebResponse response= null;
            detectResult.isAlive = true;
            try
            {
                response = GlobalSettings.HttpGen.Instance().GetResponse(req);
            }
            catch (Exception)
            {
                detectResult.isAlive = false;
            }
            if (detectResult.isAlive && response != null)
            {                
                info.m_size = response.ContentLength;
                response.Close();
                return true;
            }
            return false;
        }
        /// <summary>
        /// Reads 1 KB chunks every 100 ms until the stream reports that progress has started. A
        /// zero-byte read or any exception marks the link dead. The stream is closed before its
        /// dump text is parsed, and each parameter comes from the first regex match in that text.
        /// </summary>
        private static void ProcessRTMPDetect(QualityInfo qualityInfo, DetectResult detectResult)
        {
            lock (m_lock)
            {
                // Detect videoframerate, audiodatarate, videodatarate & duration params; Also it is a protocol implementaion
                MyDownloader.Extension.Protocols.RtmpProtocolStream stream = new MyDownloader.Extension.Protocols.RtmpProtocolStream(qualityInfo);
                try
                {
                    byte[] buff = new byte[1024];
                    while (!stream.progressIsStarted)
                    {
                        if (stream.Read(buff, 0, buff.Length) == 0)
                        {
                            throw new Exception();
                        }
                        Thread.Sleep(100);
                    }
                }
                catch
                {
                    detectResult.isAlive = false; 
                }
                finally
                {
                    stream.Close();
                }
                if (!detectResult.isAlive)
                {
                    return;
                }
                string output = stream.rtmpDumpOutput;

                // Width&Height
                qualityInfo.m_video.Height = ExtractInt(output, @"height.+?(\d+)");
                qualityInfo.m_video.Width = ExtractInt(output, @"width.+?(\d+)");


                // Video Codec
                int videoCodec = ExtractInt(output, @"videocodecid.+?(\d+)");
                // Video codec IDs map 2 to H263, 4 to VP6F and 7 to H264, and audio IDs map 2 to
                // MP3 and 10 to AAC. Any other ID leaves the codec unchanged.
                if (videoCodec == 2)
                {
                    qualityInfo.m_video.CodecID = AlvaLin.CodecID.H263;
                }
                else if (videoCodec == 4)
                {
                    qualityInfo.m_video.CodecID = AlvaLin.CodecID.VP6F;
                }
                else if (videoCodec == 7)
                {
                    qualityInfo.m_video.CodecID = AlvaLin.CodecID.H264;
                }



                // Audio Codec
                int audioCodec = ExtractInt(output, @"audiocodecid.+?(\d+)");
                if (audioCodec == 2)
                {
                    qualityInfo.m_audio.CodecID = AlvaLin.CodecID.MP3;
                }
                else if (audioCodec == 10)
                {
                    qualityInfo.m_audio.CodecID = AlvaLin.CodecID.AAC;
                }


                // Size
                double totalBandwidthInKbit = ExtractDouble(output, @"videodatarate.+?(\d+?\.\d+)");
                double audioBandwidthInKbit = ExtractDouble(output, @"audiodatarate.+?(\d+?\.\d+)");
                double duration = ExtractDouble(output, @"duration.+?(\d+?\.\d+)");
                double totalBandWidthInKByte = (totalBandwidthInKbit + audioBandwidthInKbit) / 8;
                if (totalBandWidthInKByte > 0)
                {
                    qualityInfo.m_size = (long)(totalBandWidthInKByte * duration * 1024);
                }          

                qualityInfo.m_video.FrameRate = ExtractDouble(output, @"videoframerate.+?(\d+?\.\d+)");

                // Channels
                qualityInfo.m_audio.Channels = ExtractInt(output, @"audiochannels.+?(\d+)");
                // Without an audiochannels value, a "stereo TRUE" entry means 2 channels;
                // otherwise 0 stays, which Detector later turns into 2.
                if (qualityInfo.m_audio.Channels == 0)
                {
                    Match match = Regex.Match(output, @"stereo\s+TRUE");
                    qualityInfo.m_audio.Channels = match.Success ? 2 : 0;
                }
                qualityInfo.m_audio.SampleRate = ExtractInt(output, @"audiosamplerate.+?(\d+)");
            }
        }

        /// <summary>
        /// Returns 0 when the pattern doesn't match or its first group can't be converted to an
        /// int, overflow included; the conversion exception is swallowed.
        /// </summary>
        private static int ExtractInt(string output, string pattern)
        {
            Match match = Regex.Match(output, pattern);
            try
            {
                return Convert.ToInt32(match.Groups[1].ToString(), CultureInfo.InvariantCulture);
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Works like ExtractInt but for doubles; the invariant culture keeps the dot as the
        /// decimal separator on any locale.
        /// </summary>
        private static double ExtractDouble(string output, string pattern)
        {
            Match match = Regex.Match(output, pattern);
            try
            {
                return Convert.ToDouble(match.Groups[1].ToString(), CultureInfo.InvariantCulture);
            }
            catch
            {
                return 0;
            }
        }
                

        /// <summary>
        /// Copies the response into a temp file in 20 KB reads, stopping once the file reaches
        /// 10485760 bytes. From 128 KB on, or once a read returns nothing, it tries to open the
        /// partial file after each read; with full reads the first try comes after the seventh
        /// read, at 143360 bytes. Success needs the open to return 0, a video width above 0 and a
        /// preview built without an exception; otherwise reading goes on. If the stream ends first
        /// the link is dead, while reaching the size limit first ends the loop with the link still
        /// alive.
        /// </summary>
        internal static DetectResult ProcessFFMpegDetect(QualityInfo qualityInfo, MediaSourceFile mSource)
        {
            lock (m_lock)
            {
                DetectResult detectResult = new DetectResult()
                {
                    QualityInfo = qualityInfo,
                    isAlive = true
                };
                string tmpFile = null;
                try
                {
                    // GetTempFileName creates the empty file, which is why it is then opened with
                    // FileMode.Open.
                    tmpFile = Path.GetTempFileName();
                    using (Stream responseStream = GetResponseStream(detectResult))
                    {
                        using (FileStream fs = new FileStream(tmpFile, FileMode.Open, FileAccess.Write))
                        {
                            bool done = false;
                            int total = 0, prevTotal = 0;
                            while(!done && responseStream.CanRead && fs.Position < 10485760)
                            {
                                byte[] buffer = new byte[20480];
                                int nBytesRead = responseStream.Read(buffer, 0, buffer.Length);
                                fs.Write(buffer, 0, nBytesRead);

                                prevTotal = total;
                                total += nBytesRead;
                                if (total >= 131072 || IsStreamDone(total, prevTotal))
                                {
                                    done = mSource.Open(tmpFile) == 0;
                                    //WARNING: FLV video has small first bytes
                                    if (done)
                                    {
                                        ProcessOpen(mSource, detectResult);
                                        if (detectResult.QualityInfo.m_video.Width == 0)
                                        {
                                            //Protection against H264 Media DefCon5
                                            done = false;
                                        }
                                        try
                                        {
                                            ProcessPreview(mSource, detectResult);
                                        }
                                        catch
                                        {
                                            done = false;
                                        }
                                    }
                                    if (IsStreamDone(total, prevTotal) && !done)
                                    {
                                        throw new System.Exception();
                                    }
                                }
                            }
                        }
                    }
                }
                catch
                {
                    detectResult.isAlive = false;
                    return detectResult;
                }
                mSource.Close();
                File.Delete(tmpFile);
                return detectResult;
            }
        }

        /// <summary>
        /// A read that returns zero bytes leaves the total unchanged, which is how the end of the
        /// stream is detected.
        /// </summary>
        private static bool IsStreamDone(int totalByteReaded, int prevStepTotalByteReaded)
        {
            return totalByteReaded == prevStepTotalByteReaded;
        }

        /// <summary>
        /// Searches the source for a thumbnail frame, polling every 100 ms until Progress is -1,
        /// then resizes the frame and builds a 24-bit RGB bitmap from its bytes. Any exception
        /// propagates to ProcessFFMpegDetect, which keeps reading.
        /// </summary>
        private static void ProcessPreview(FMMediaSourceLib.MediaSourceFile mSource, DetectResult detectResult)
        {
            ThumbnailSearch ts = new ThumbnailSearch();
            ts.SetSource(mSource);
            ts.Search();

            TransformResize tRes = new TransformResize();
            TransformRotate tRot = new TransformRotate();
            TransformOrderedQueue tQueue = new TransformOrderedQueue();
            tQueue.Add((TransformBase)tRot);
            tQueue.Add((TransformBase)tRes);

            while (ts.Progress != -1) Thread.Sleep(100);
            IMediaDataVideo data = ts.Read() as IMediaDataVideo;
            ts.Close();

            tRes.SetPadColor(0, 0, 0);
            tRes.SetCrop(100, 0, 0, 0, 0);
            tRes.PixelFormat = 3;
            tRes.PutData(data);
            IMediaDataVideo newData = tRes.GetData() as IMediaDataVideo;
            // The found frame's COM object is released once the resized copy exists; from here
            // data is the resized frame.
            System.Runtime.InteropServices.Marshal.ReleaseComObject(data);
            data = newData;
            System.Drawing.Imaging.PixelFormat pixelFormat = System.Drawing.Imaging.PixelFormat.Format24bppRgb;
            int stride = data[0];
            byte[] b = (byte[])data.GetSafeArray();
            // The pixel bytes are copied into unmanaged memory, which the finally block frees once
            // the managed copy has been made.
            System.IntPtr p = System.Runtime.InteropServices.Marshal.AllocHGlobal(b.Length);
            System.Runtime.InteropServices.Marshal.Copy(b, 0, p, b.Length);
            try
            {
                // The frame only wraps the buffer, so the preview is a copy that owns its pixels.
                using (var frame = new System.Drawing.Bitmap(data.Width, data.Height, stride, pixelFormat, p))
                {
                    detectResult.preview = new System.Drawing.Bitmap(frame);
                }
            }
            finally
            {
                System.Runtime.InteropServices.Marshal.FreeHGlobal(p);
            }
        }

        /// <summary>
        /// Walks every track; when there are several video or audio tracks, the last one of each
        /// kind overwrites the earlier ones. The duration uses integer division by 1000000, so any
        /// remainder is dropped.
        /// </summary>
        private static void ProcessOpen(FMMediaSourceLib.MediaSourceFile mSource, DetectResult detectResult)
        {
            int nTr = mSource.GetTrackCount((int)FM_TrackType.FM_TRACK_ALL);
            for (int i = 0; i < nTr; i++)
            {
                int trackType;
                int trackIndex;
                mSource.GetTrackIndex(i, out trackType, out trackIndex);
                if (trackType == (int)FM_TrackType.FM_TRACK_VIDEO)
                {
                    detectResult.QualityInfo.m_video = new FormatCodecVideoAdapter((FormatCodecVideo)mSource.GetTrackCodecFormat(trackType, trackIndex));
                }
                else if (trackType == (int)FM_TrackType.FM_TRACK_AUDIO)
                {
                    detectResult.QualityInfo.m_audio = new FormatCodecAudioAdapter((FormatCodecAudio)mSource.GetTrackCodecFormat(trackType, trackIndex));
                }
            }
            detectResult.duration = mSource.Duration / 1000000;
        }

        /// <summary>
        /// Sends the link's cookie and headers. The size is stored only when the response states a
        /// positive length, and otherwise keeps its earlier value. A failed request throws into
        /// ProcessFFMpegDetect, which marks the link dead.
        /// </summary>
        private static Stream GetResponseStream(DetectResult detectResult)
        {
            HttpWebRequest req = GlobalSettings.HttpGen.Instance().CreateRequest(detectResult.QualityInfo.m_url, SerializeableCookie.Convert(detectResult.QualityInfo.m_cookie));
            Misc.SetHeadersToWebRequest(req, detectResult.QualityInfo.GetHeaders());
            HttpWebResponse rsp = GlobalSettings.HttpGen.Instance().GetResponse(req);
            if (rsp.ContentLength > 0)
            {
                detectResult.QualityInfo.m_size = rsp.ContentLength;
            }
            return rsp.GetResponseStream();
        }


    }
}

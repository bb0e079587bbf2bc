/*
 * Probes every link of a video on thread-pool workers and merges each result into the shared video
 * info. Open tags each link's protocol, settles the detection mode and queues one work item per
 * link. Each worker hands its result to ProcessDetectResult, which works under one lock: it fills
 * defaults, picks a preview, drops dead links and counts down the pending total that isCompleted
 * polls. The pending count is set before anything is queued, because workers decrement it as soon
 * as they finish.
 */
using System.Drawing;
using System.IO;
using System.Net;
using System.Threading;
using ValriNo;
using NLog;
using NLog.Targets;

namespace AlvaLin
{
    public class Detector : IDetector
    {
        /// <summary>
        /// Returns true in every mode. With a proxy in use, Medium is downgraded to Fast, so no
        /// link is downloaded for FFMpeg probing. Auto asks AutoDetectHelper for a concrete mode
        /// and re-enters Open, which resets the count and applies the proxy rule again. That helper
        /// only yields Fast, Medium or NoDetect, so the recursion is one level deep. NoDetect
        /// queues nothing and zeroes the count, so isCompleted is true at once.
        /// </summary>
        public bool Open(SingleVideoInfo info, DetectMode level)
        {
            m_needProcess = info.VideoLink.Count;
            m_videoInfo = info;
            DetectorHelper.AssignProtocol(m_videoInfo);
            if (GlobalSettings.HttpGen.Instance().UseProxy && level == DetectMode.Medium)
            {
                level = DetectMode.Fast;
            }
            if (level == DetectMode.Fast || level == DetectMode.Medium)
            {
                ProcessDetect(info, level);
            }
            else if (level == DetectMode.Auto)
            {
                AutoDetectHelper.Detect(info, out level);
                Open(info, level);
            }
            else if (level == DetectMode.NoDetect)
            {
                m_needProcess = 0;
            }
            return true;
        }
            
        /// <summary>
        /// In Medium mode, RTMP links still take the normal probe; only non-RTMP links get the
        /// FFMpeg probe, each with its own MediaSourceFile built on the calling thread.
        /// </summary>
        private void ProcessDetect(SingleVideoInfo info, DetectMode level)
        {
            // A failed detection removes its link from VideoLink, so the links are queued from a copy.
            QualityInfo[] links = info.VideoLink.ToArray();
            for (int i = 0; i < links.Length; ++i)
            {
                QualityInfo qInfoLocal = links[i];
                if (level == DetectMode.Fast || qInfoLocal.m_protocol == Protocol.RTMP)
                {
                    ThreadPool.QueueUserWorkItem((o) => ProcessDetectResult(DetectorHelper.ProcessNormalDetect(qInfoLocal)) );
                }
                else
                {
                    FMMediaSourceLib.MediaSourceFile mSource = new FMMediaSourceLib.MediaSourceFile();
                    ThreadPool.QueueUserWorkItem((o) => ProcessDetectResult(DetectorHelper.ProcessFFMpegDetect(qInfoLocal, mSource)));
                }
            }
        }
        
        /// <summary>
        /// Runs on worker threads; the lock serializes changes to the video info, its link list and
        /// the pending count. A zero frame rate, sample rate or channel count becomes 25, 44100 or
        /// 2. A live result supplies the duration only while none is known yet. The decrement runs
        /// for live and dead results alike, so isCompleted turns true after the last worker
        /// reports.
        /// </summary>
        private void ProcessDetectResult(DetectorHelper.DetectResult detectResult) 
        {
            lock (m_lock)
            {

                if (detectResult.isAlive)
                {
                    if (m_videoInfo.m_duration == 0)
                    {
                        m_videoInfo.m_duration = detectResult.duration;
                    }
                    if (detectResult.QualityInfo.m_video.FrameRate == 0)
                    {
                        detectResult.QualityInfo.m_video.FrameRate = 25;
                    }
                    if (detectResult.QualityInfo.m_audio.SampleRate == 0)
                    {
                        detectResult.QualityInfo.m_audio.SampleRate = 44100;
                    }
                    if (detectResult.QualityInfo.m_audio.Channels == 0)
                    {
                        detectResult.QualityInfo.m_audio.Channels = 2;
                    }
                    // The first detected preview wins. Otherwise, when a thumbnail URL is set, it
                    // is fetched for this live link and replaces the current preview.
                    if (m_videoInfo.PreviewBitmap == null && detectResult.preview != null)
                    {
                        m_videoInfo.PreviewBitmap = detectResult.preview;
                    }
                    else if (!string.IsNullOrEmpty(m_videoInfo.m_thumbnail) )
                    {
                        m_videoInfo.PreviewBitmap = ProcessPreview(m_videoInfo.m_thumbnail, detectResult.QualityInfo);
                    }
                }
                else 
                {
                    m_videoInfo.VideoLink.Remove(detectResult.QualityInfo);      
                }
                --m_needProcess;
            }
        }

        /// <summary>
        /// Tries a request built without the link's cookie first and, if that throws or yields no
        /// response, retries with the link's converted cookie. Returns null when the retry throws
        /// or the body can't be read as an image.
        /// </summary>
        private static Bitmap ProcessPreview(string url, QualityInfo qInfo)
        {
            HttpWebRequest req;
            HttpWebResponse rsp = null;
            Bitmap thumbnail = null;
            try
            {
                req = GlobalSettings.HttpGen.Instance().CreateRequest(url, true);
                rsp = GlobalSettings.HttpGen.Instance().GetResponse(req);
            }
            catch (System.Exception ex)
            {
                Logger.WarnException("Getting responce without cookie failed", ex);
            }
            if (rsp == null)
            {
                try
                {
                    req = GlobalSettings.HttpGen.Instance().CreateRequest(url, SerializeableCookie.Convert(qInfo.m_cookie));
                    rsp = GlobalSettings.HttpGen.Instance().GetResponse(req);
                }
                catch (System.Exception ex)
                {
                    Logger.WarnException("Getting responce with cookie failed too", ex);
                    return null;
                }

            }
            try
            {
                using (Stream s = rsp.GetResponseStream())
                {
                    thumbnail = new Bitmap(s);
                }
            }
            catch (System.Exception ex)
            {
                Logger.WarnException("Preview building failed", ex);
            }
            return thumbnail;
        }

		public bool isCompleted 
        {
            get { return m_needProcess == 0; }
        }
		
		public uint Error
        {
            get { return 0; }
        }

        private static readonly NLog.Logger Logger = LogManager.GetCurrentClassLogger();
        private object m_lock = new object();
        private SingleVideoInfo m_videoInfo;
        /// <summary>
        /// Starts at -1, so isCompleted is false until Open sets it to the link count.
        /// </summary>
        private int m_needProcess = -1;

    }
}

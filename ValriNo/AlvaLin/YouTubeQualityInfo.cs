/*
 * Video-only quality entry with format YouTubeDashVideo that keeps its own list of audio entries.
 * GetVideoAndAudioQuality merges the highest-bitrate audio into this entry and grows its size by a
 * caller-supplied estimate.
 */
using System.Collections.Generic;

namespace AlvaLin
{
	[System.Serializable]
	public class YouTubeQualityInfo : QualityInfo
	{
		public PathLocator PathLocator { get; set; }

        private readonly System.Collections.Generic.List<QualityInfo> _audioInfos = new System.Collections.Generic.List<QualityInfo>();

		public YouTubeQualityInfo()
		{
			
		}

		public YouTubeQualityInfo(string url) : base(url)
		{
			this.m_formatType = FormatType.YouTubeDashVideo;
		}

		public YouTubeQualityInfo(string url, System.Collections.Generic.List<SerializeableCookie> cookieList)
            : base(url, cookieList)
		{
			this.m_formatType = FormatType.YouTubeDashVideo;
		}

		/// <summary>
		/// Stamps the audio entry with this entry's URL and site before storing it.
		/// </summary>
		public void AddAudioLinkInfo(QualityInfo info)
		{
			info.m_pageUrl = m_url;
			info.m_siteID = m_siteID;
			_audioInfos.Add(info);
		}

		public override QualityInfo GetVideoAndAudioQuality(System.Func<int, long> audioSizeRecalculate)
		{
			QualityInfo bestAudioQuality = GetBestAudioQuality();
			if (bestAudioQuality == null)
			{
				return this;
			}

			m_audio = bestAudioQuality.m_audio;

			// The callback's result is multiplied by 1024: with bitrate 128 and a result of 500,
			// m_size grows by 512000. This changes the entry in place, so a second call adds
			// again.
			long increase = audioSizeRecalculate.Invoke(bestAudioQuality.m_audio.Bitrate);
			m_size += increase*1024;

			return this;
		}

		public QualityInfo GetBestAudioQuality()
		{
			int maxBitrate = 0;
			QualityInfo result = null;
			foreach (QualityInfo qInfo in _audioInfos)
			{
				// Strictly greater, so ties keep the first entry and bitrates of 0 or below never
				// win; an empty list returns null.
				if (qInfo.m_audio.Bitrate > maxBitrate)
				{
					maxBitrate = qInfo.m_audio.Bitrate;
					result = qInfo;
				}
			}
			return result;
		}

        public override void Visit(IQualityInfoVisitor visitor)
        {
            visitor.Visit(this);
        }
	}
}

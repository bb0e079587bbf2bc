/*
 * Describes one downloadable quality of a video: URL, site, protocol, size, audio and video codec
 * details, cookies and request headers. The URL constructors reject null or empty input, default
 * the format to Video and fill five fixed request headers; one copies cookies from the shared
 * HttpGen cookie jar, the other takes a caller's list. GetHeaders turns the stored headers into a
 * WebHeaderCollection, subclasses hook in through the virtual Visit and GetVideoAndAudioQuality,
 * and equality compares only picture size and frame rate.
 */
using GlobalSettings;
using System;
using System.Collections.Generic;
using System.Net;
using System.Xml.Serialization;

namespace AlvaLin
{
	[System.Serializable]
	[XmlInclude(typeof(YouTubeQualityInfo))]
	public class QualityInfo
	{
		public string m_url;
		public string m_pageUrl;
		public SiteID m_siteID;
		public Protocol m_protocol;
		public int m_qualityID;
		public FormatType m_formatType;
		public long m_size;

		public FormatCodecAudioAdapter m_audio = new FormatCodecAudioAdapter();
		public FormatCodecVideoAdapter m_video = new FormatCodecVideoAdapter();

		public System.Collections.Generic.List<SerializeableCookie> m_cookie = new System.Collections.Generic.List<SerializeableCookie>();

		public bool m_useMultiThreadDownload = true;

		public RtmpConnectionInfo m_rtmpConnectionInfo;

		public Interface.SerializableDictionary<HttpRequestHeader, string> m_headers = new Interface.SerializableDictionary<HttpRequestHeader, string>();

		public bool IPodQuality;

		public bool UseDash { get; set; }

		public bool IsProtectedContent { get; set; }

		public QualityInfo(string url)
		{
			if (string.IsNullOrEmpty(url))
			{
				throw new Exception("Url cannot be null!");
			}
			this.m_url = url;
			this.m_formatType = FormatType.Video;
			// Uri throws UriFormatException for a relative or malformed URL, so only absolute URLs
			// reach the cookie lookup; each matching cookie is then copied field by field into a
			// serializable form.
			CookieCollection cookies = HttpGen.Instance().Cookie.GetCookies(new Uri(url));
			foreach (System.Net.Cookie cookie in cookies)
			{
				SerializeableCookie serializeableCookie = new SerializeableCookie {
					Name = cookie.Name,
					Value = cookie.Value,
					Domain = cookie.Domain,
					Path = cookie.Path
				};
				this.m_cookie.Add(serializeableCookie);
			}
			InitHeaderCollection();
		}

		public QualityInfo(string url, System.Collections.Generic.List<SerializeableCookie> cookieList)
		{
			if (string.IsNullOrEmpty(url))
			{
				throw new Exception("Url cannot be null!");
			}
			this.m_url = url;
			this.m_formatType = FormatType.Video;
			// Stores the caller's list itself rather than a copy, so later changes to it show
			// here; a null list leaves m_cookie null.
			this.m_cookie = cookieList;
			InitHeaderCollection();
		}

		/// <summary>
		/// Runs only the field initializers: m_url stays null while m_headers and m_cookie start
		/// empty.
		/// </summary>
		public QualityInfo()
		{
		}

		public HeartBeatInfo HeartBeatInfo;

		private void InitHeaderCollection()
		{
            m_headers.Add(HttpRequestHeader.UserAgent, "Mozilla/5.0 (Windows NT 6.1; WOW64; rv:7.0.1) Gecko/20100101 Firefox/7.0.1 DravotoVideoDownloader");
			m_headers.Add(HttpRequestHeader.Accept, "text/html,application/xhtml+xml,application/xml;q=0.9,*/*;q=0.8");
		    m_headers.Add(HttpRequestHeader.AcceptEncoding, "gzip, deflate");
		    m_headers.Add(HttpRequestHeader.AcceptLanguage, "ru-ru,ru;q=0.8,en-us;q=0.5,en;q=0.3");
            m_headers.Add(HttpRequestHeader.AcceptCharset, "windows-1251,utf-8;q=0.7,*;q=0.7");
		}

		public WebHeaderCollection GetHeaders()
		{
			// Builds a fresh collection on each call, so changes to the result never reach
			// m_headers.
			WebHeaderCollection webHeaderCollection = new WebHeaderCollection();
			foreach (KeyValuePair<HttpRequestHeader, string> keyValuePair in m_headers)
			{
				webHeaderCollection.Add(keyValuePair.Key, keyValuePair.Value );
			}
			return webHeaderCollection;
		}

		public virtual void Visit(IQualityInfoVisitor visitor)
		{
			visitor.Visit(this);
		}

	    public virtual QualityInfo GetVideoAndAudioQuality(Func<int, long> audioSizeRecalculate)
	    {
            return this;
	    }

	    public static bool operator ==(QualityInfo info1, QualityInfo info2)
	    {
            if (ReferenceEquals(info1, info2))
            {
                return true;
            }

            // Casting to object avoids calling this operator again and recursing.
            if ((object)info1 == null || (object)info2 == null)
            {
                return false;
            }

            // Only video width, height and frame rate count: two entries at 1280x720 with equal
            // frame rates are equal even with different URLs or formats.
            return (info1.m_video.Width == info2.m_video.Width && info1.m_video.Height == info2.m_video.Height && info1.m_video.FrameRate.Equals(info2.m_video.FrameRate));
	    }

	    public static bool operator !=(QualityInfo info1, QualityInfo info2)
	    {
	        return !(info1 == info2);

        }
	}
}

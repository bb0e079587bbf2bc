using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Interface;

namespace AlvaLin
{
	[Serializable]
	public class SingleVideoInfo : AbstractInfo
	{
		public long m_duration;

		public DateTime m_date;

		[NonSerialized]
		[XmlIgnore]
		public string m_description;

		public int m_views;

		public bool canUseFFMpegDetect = true;

		[NonSerialized]
		[XmlIgnore]
		public System.Drawing.Bitmap PreviewBitmap = null;

		public bool AllowEmbed = true;

		[NonSerialized]
		[XmlIgnore]
		public System.Collections.Generic.List<string> Keywords = new System.Collections.Generic.List<string>();

	    public bool IsCopyrightVideo;

		public string SourcePage;

		private System.Collections.Generic.List<QualityInfo> _videoLink = new System.Collections.Generic.List<QualityInfo>();

		public System.Collections.Generic.List<QualityInfo> VideoLink
		{
			// Returns the live list; adding to it directly skips the page-URL and site stamping
			// done by AddVideoLinkInfo.
			get { return _videoLink; }
		}

		public QualityInfo AudioLink { get; set; }

	    [XmlIgnore]
	    public DashManifest DashManifest { get; set; }

        public int MaxVideoHeight
	    {
	        get
	        {
	            // Gives -1 for no links and counts a link without video details as height 0; links
	            // at 720, 1080 and one without details give 1080.
	            return VideoLink == null || VideoLink.Count == 0
	                ? -1
	                : VideoLink.Select(l => l.m_video==null ? 0 : l.m_video.Height).Max();
	        }
	    }

		public void AddVideoLinkInfo(QualityInfo info)
		{
			info.m_pageUrl = m_url;
			info.m_siteID = m_siteID;
			_videoLink.Add(info);
		}

		public override bool CanHaveManyDifferentVideos()
		{
			return false;
		}

		public override string GetUrlType()
		{
			return "SingleVideo";
		}

		public override void Visit(IInfoVisitor visitor)
		{
			visitor.Visit(this);
		}

		public void CopyTo(SingleVideoInfo singleVideoInfo)
		{
			base.CopyTo(singleVideoInfo);
			singleVideoInfo.m_duration = m_duration;
			singleVideoInfo.m_date = m_date;
			singleVideoInfo.m_description = m_description;
			singleVideoInfo.m_views = m_views;
			singleVideoInfo.canUseFFMpegDetect = canUseFFMpegDetect;
			singleVideoInfo.PreviewBitmap = PreviewBitmap;
			singleVideoInfo.AllowEmbed = AllowEmbed;
            singleVideoInfo.IsCopyrightVideo = IsCopyrightVideo;
			singleVideoInfo.SourcePage = SourcePage;
			singleVideoInfo.Keywords = Keywords;
			// Lists, bitmap, audio link and manifest are shared by reference, not duplicated.
			singleVideoInfo._videoLink = _videoLink;
			singleVideoInfo.AudioLink = AudioLink;
			singleVideoInfo.DashManifest = DashManifest;
		}
	}
}

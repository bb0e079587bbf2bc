/*
 * Shared base for the info types: it holds the fields common to all of them, and each subclass
 * answers the abstract methods and sends Visit to the visitor overload for its own type.
 */
using AlvaLin;
using System.Xml.Serialization;

namespace AlvaLin
{
	/// <summary>
	/// XmlInclude lets XmlSerializer write and read these subclasses wherever an AbstractInfo is
	/// declared.
	/// </summary>
	[XmlInclude(typeof(SingleVideoInfo))]
	[XmlInclude(typeof(FullEpisodeInfo))]
	[XmlInclude(typeof(ListVideoInfo))]
	[XmlInclude(typeof(ListListVideoInfo))]
	[XmlInclude(typeof(UserChannelInfo))]
	[System.Serializable]
	public abstract class AbstractInfo
	{
		public string m_url;
		public string m_redirectUrl;
		public SiteID m_siteID;
		public string m_title;
		public string m_thumbnail;
		public string m_videoID;
        public bool m_verificationBadges;		
		
		public abstract bool CanHaveManyDifferentVideos();
		public abstract string GetUrlType();
        public abstract void Visit(IInfoVisitor visitor);
        
        /// <summary>
        /// Only the base fields are copied; the target keeps its own subclass fields.
        /// </summary>
        public void CopyTo(AbstractInfo info)
        {
            info.m_url = m_url;
            info.m_redirectUrl = m_redirectUrl;
            info.m_siteID = m_siteID;
            info.m_title = m_title;
            info.m_thumbnail = m_thumbnail;
            info.m_videoID = m_videoID;
            info.m_verificationBadges = m_verificationBadges;
        }
	}
}

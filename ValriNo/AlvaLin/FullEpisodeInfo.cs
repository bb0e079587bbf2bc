/*
 * Info holding an episode's SingleVideoInfo parts in m_videoInfo, which starts empty; Visit calls
 * the visitor's FullEpisodeInfo overload.
 */
using System.Collections.Generic;

namespace AlvaLin
{
	public class FullEpisodeInfo : AbstractInfo
	{
		public List<SingleVideoInfo> m_videoInfo = new List<SingleVideoInfo>();
		public override bool CanHaveManyDifferentVideos()
		{
			return false;
		}

		public override string GetUrlType()
		{
			return "FullEpisode";
		}

		public override void Visit(IInfoVisitor visitor)
		{
			visitor.Visit(this);
		}
	}
}

/*
 * Holds a list of playlists, reports itself as "ListListVideo" with possibly many videos, and
 * dispatches to the visitor overload for nested lists.
 */
using System.Collections.Generic;

namespace AlvaLin
{
	public class ListListVideoInfo : AbstractInfo
	{
		public System.Collections.Generic.List<ListVideoInfo> m_listInfo = new System.Collections.Generic.List<ListVideoInfo>();

		public override bool CanHaveManyDifferentVideos()
		{
			return true;
		}

		public override string GetUrlType()
		{
			return "ListListVideo";
		}

		public override void Visit(IInfoVisitor visitor)
		{
			visitor.Visit(this);
		}
	}
}

/*
 * Holds one serializable playlist of SingleVideoInfo entries, typed "ListVideo".
 */
using System.Collections.Generic;

namespace AlvaLin
{
	[System.Serializable]
	public class ListVideoInfo : AbstractInfo
	{
		public System.Collections.Generic.List<SingleVideoInfo> m_videoInfo = new System.Collections.Generic.List<SingleVideoInfo>();

		public override bool CanHaveManyDifferentVideos()
		{
			return true;
		}

		public override string GetUrlType()
		{
			return "ListVideo";
		}

		public override void Visit(IInfoVisitor visitor)
		{
			visitor.Visit(this);
		}

		public void CopyTo(ListVideoInfo listVideoInfo)
		{
			base.CopyTo(listVideoInfo);
			// Assigns the same list reference, so both objects then share one list and an addition
			// through either shows in both.
			listVideoInfo.m_videoInfo = this.m_videoInfo;
		}
	}
}

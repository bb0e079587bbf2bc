/*
 * Describes a user channel through three collections created empty (a video list, a favorites list
 * and a list of lists), typed "UserChannel" with many possible videos.
 */
namespace AlvaLin
{
	public class UserChannelInfo : AbstractInfo
	{
		public ListVideoInfo m_videoInfo = new ListVideoInfo();

		public ListVideoInfo m_favoritesInfo = new ListVideoInfo();

		public ListListVideoInfo m_listInfo = new ListListVideoInfo();

		public override bool CanHaveManyDifferentVideos()
		{
			return true;
		}

		public override string GetUrlType()
		{
			return "UserChannel";
		}

		public override void Visit(IInfoVisitor visitor)
		{
			visitor.Visit(this);
		}
	}
}

/*
 * Visitor that adds up m_duration values as seconds for whichever info it visits and keeps the
 * total as a TimeSpan. Each Visit overwrites the previous result, and Duration stays zero until
 * one runs.
 */
using System;
using System.Linq;

namespace AlvaLin
{
    public class DurationGetter : IInfoVisitor
    {
        public void Visit(SingleVideoInfo info)
        {
            _duration = TimeSpan.FromSeconds(info.m_duration);
        }

        public void Visit(ListVideoInfo info)
        {
            // Example: two videos of 30 and 90 seconds give 120, read back as a two-minute
            // TimeSpan; an empty list gives zero.
            long totalDuration = info.m_videoInfo.Sum(videoInfo => videoInfo.m_duration);
            _duration = TimeSpan.FromSeconds(totalDuration);
        }

        public void Visit(ListListVideoInfo info)
        {
            long totalDuration = info.m_listInfo.Sum(listInfo => listInfo.m_videoInfo.Sum(videoInfo => videoInfo.m_duration));
            _duration = TimeSpan.FromSeconds(totalDuration);
        }

        public void Visit(UserChannelInfo info)
        {
            // Uploaded videos, favorites and every playlist are summed separately and then added,
            // so a video listed in more than one of them is counted each time. A null list makes
            // Sum throw.
            long userVideosDuration = info.m_videoInfo.m_videoInfo.Sum(videoInfo => videoInfo.m_duration);
            long userFavoriteDuration = info.m_favoritesInfo.m_videoInfo.Sum(videoInfo => videoInfo.m_duration);
            long playListsDuration = info.m_listInfo.m_listInfo.Sum(listInfo => listInfo.m_videoInfo.Sum(videoInfo => videoInfo.m_duration));
            long totalDuration = userVideosDuration + userFavoriteDuration + playListsDuration;
            _duration = TimeSpan.FromSeconds(totalDuration);
        }

		public void Visit(FullEpisodeInfo info)
		{
			long totalDuration = info.m_videoInfo.Sum(videoInfo => videoInfo.m_duration);
			_duration = TimeSpan.FromSeconds(totalDuration);
		}
       
        public TimeSpan Duration
        {
            get
            {
                return _duration;
            }
        }

        private TimeSpan _duration = TimeSpan.Zero;
    }
}

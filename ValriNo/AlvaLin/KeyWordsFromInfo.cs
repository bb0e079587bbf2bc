/*
 * Visitor that captures keywords only from a SingleVideoInfo; visiting any other info type clears
 * them. Check HasKeywords before calling Keywords, which throws NotSupportedException when nothing
 * was captured. That includes the state before any Visit, and a video whose own Keywords is null.
 */
using System;
using System.Collections.Generic;

namespace AlvaLin
{
	public class KeyWordsFromInfo : IInfoVisitor
	{
		private List<String> _keywords;

		public void Visit(SingleVideoInfo info)
		{
			_keywords = info.Keywords;
		}

		public void Visit(ListVideoInfo info)
		{
			_keywords = null;
		}

		public void Visit(ListListVideoInfo info)
		{
			_keywords = null;
		}

		public void Visit(UserChannelInfo info)
		{
			_keywords = null;
		}

		public void Visit(FullEpisodeInfo info)
		{
			_keywords = null;
		}

		public bool HasKeywords()
		{
			return _keywords != null;
		}

		public List<String> Keywords()
		{
			if (HasKeywords()) {
				return _keywords;
			}
			throw new NotSupportedException("Current info doesn't support keywords");
		}
	}
}

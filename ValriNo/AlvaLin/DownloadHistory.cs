/*
 * Keeps a list of completed downloads in memory and stores it as XML in a single file. Callers
 * read or add entries through Downloads and then call Save; Load replaces the list with the file's
 * contents.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.AccessControl;
using System.Xml.Serialization;

namespace AlvaLin
{
	[Serializable]
	public sealed class DownloadHistory
    {
		private readonly string filename;
        private IList<DownloadHistoryItem> m_downloads = new List<DownloadHistoryItem>();
		public IList<DownloadHistoryItem> Downloads {
			get {
				return m_downloads;
			}
		}

		public DownloadHistory(string filename)
		{
			if (String.IsNullOrWhiteSpace(filename)) {
				throw new ArgumentNullException("Filename is null or empty!");
			}

			this.filename = filename;
		}

		/// <summary>
		/// Any failure, such as a missing file or malformed XML, is swallowed. m_downloads then
		/// keeps its previous list, because it is assigned only after deserializing succeeds.
		/// </summary>
		public void Load()
		{
			try {
				var serializer = new XmlSerializer(typeof(List<DownloadHistoryItem>));
				using (FileStream stream = new FileStream(filename, FileMode.Open, FileAccess.Read)) {
					m_downloads = (List<DownloadHistoryItem>)serializer.Deserialize(stream);
				}
			} catch (Exception) {				
			}
		}

		/// <summary>
		/// FileMode.Create overwrites an existing file. Errors are swallowed, so a failed save is
		/// not reported to the caller.
		/// </summary>
		public void Save()
		{
			try {
				var serializer = new XmlSerializer(typeof(List<DownloadHistoryItem>));
				using (FileStream stream = new FileStream(filename, FileMode.Create, FileAccess.Write)) {
					serializer.Serialize(stream, m_downloads);
				}
			} catch (Exception) {				
			}
		}

		[Serializable]
		public struct DownloadHistoryItem
        {
			public string PageUrl { get; set; }
            public string Title { get; set; }
            public FormatType Format { get; set; }
            public long Size { get; set; }
            public long Duration { get; set; }
            public DateTime DownloadCompletedTime { get; set; }

            /// <summary>
            /// Chaining to this() zero-initializes the struct so its auto-properties can be
            /// assigned. The completion time is taken in UTC when the item is built.
            /// </summary>
            public DownloadHistoryItem(QualityInfo qInfo, SingleVideoInfo vInfo) : this()
            {
                PageUrl = vInfo.m_url;
                Title = vInfo.m_title;
                Format = qInfo.m_formatType;
                Size = qInfo.m_size;
                Duration = vInfo.m_duration;
                DownloadCompletedTime = DateTime.UtcNow;
            }
		}
	}
}

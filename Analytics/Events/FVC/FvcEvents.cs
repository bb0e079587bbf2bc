/*
 * Defines two analytics event payloads implementing IEvent: a data-free marker for a playlist
 * download starting, and one for its finish carrying file counts.
 */
using Newtonsoft.Json;

namespace Analytics.Events.FVC
{
    public class FvcStartPlaylistDownloadEvent : IEvent
    {
        public FvcStartPlaylistDownloadEvent()
        { }
    }

    public class FvcFinishPlaylistDownloadEvent : IEvent
    {
        /// <summary>
        /// Copies both counts as given, without range checks, into public settable properties.
        /// </summary>
        public FvcFinishPlaylistDownloadEvent(int checkedFilesCount, int downloadedFilesCount)
        {
            CheckedFilesCount = checkedFilesCount;
			DownloadedFilesCount = downloadedFilesCount;
        }

		public int CheckedFilesCount { get; set; }
        public int DownloadedFilesCount { get; set; }
	}

}

/*
 * Builds the download action for one quality info through the visitor pattern: the matching Visit
 * overload stores its result in DownloadAction, which the caller reads afterwards. A YouTube entry
 * with a separate audio track becomes two downloads into temp files plus an ffmpeg mix into the
 * final path. Any other entry downloads straight to the final path. Video downloads of YouTube
 * entries also report to analytics whether their resources answered successfully.
 */
using System.Linq;
using Analytics.Events.Common.FileInfoStatisticsReceivedEvents;
using DownloaderCommon.Actions;
using AlvaLin;
using MyDownloader.Core;
using Toggling;

namespace DownloaderCommon {
    public class QualityInfoActionCreator : IQualityInfoVisitor {
        private readonly SingleVideoInfo _videoInfo;
        private readonly ErrorHandlers.IErrorHandler _errorHandler;
        private readonly bool _isPersistent;
        private readonly IDownloader _downloader;
        private readonly string _path;
        private readonly IMediaPathCreator _mediaPathCreator;
        private readonly int _segmentCount;
        private readonly IFileOperations _fileOperations;
        private readonly Analytics.IAnalytics _analytics;

        public IDownloadAction DownloadAction { get; private set; }

        public QualityInfoActionCreator(SingleVideoInfo videoInfo, ErrorHandlers.IErrorHandler errorHandler, bool isPersistent, IDownloader downloader, string path, IMediaPathCreator mediaPathCreator, int segmentCount, IFileOperations fileOperations, Analytics.IAnalytics analytics)
        {
            _videoInfo = videoInfo;
            _errorHandler = errorHandler;
            _isPersistent = isPersistent;
            _downloader = downloader;
            _path = path;
            _mediaPathCreator = mediaPathCreator;
            _segmentCount = segmentCount;
            _fileOperations = fileOperations;
            _analytics = analytics;
        }

        /// <summary>
        /// Fresh temp paths are always generated, but they are used only when the quality info has
        /// no PathLocator yet. An existing locator is kept, so a download resumed with the same
        /// quality info writes into the same temp files.
        /// </summary>
        public void Visit(YouTubeQualityInfo youTubeQualityInfo) {
            var videoPath = _mediaPathCreator.CreateRandomPathInTempFolder();
            var audioPath = _mediaPathCreator.CreateRandomPathInTempFolder();
            
            if (youTubeQualityInfo.PathLocator == null) {
                youTubeQualityInfo.PathLocator = new PathLocator(videoPath, audioPath);
            }
            else {
                videoPath = youTubeQualityInfo.PathLocator.VideoPath;
                audioPath = youTubeQualityInfo.PathLocator.AudioPath;
            }
            
            var audioQualityInfo = youTubeQualityInfo.GetBestAudioQuality();
            
            // The audio part gets a new SingleVideoInfo that carries only the DASH manifest. It is
            // not persistent and has no existing downloader, so only the video part can be resumed
            // through _downloader.
            if (audioQualityInfo != null) {
                var videoDownloadAction = new DownloadAction(_videoInfo, youTubeQualityInfo, videoPath, _errorHandler, _segmentCount, _fileOperations, _isPersistent, _downloader, null, null, null, _analytics);
                
                videoDownloadAction.ResourceAccessibilityChecked += OnResourceAccessibilityChecked;
                
                var audioDownloadAction = new DownloadAction(new SingleVideoInfo {DashManifest = _videoInfo.DashManifest}, audioQualityInfo, audioPath, _errorHandler, _segmentCount, _fileOperations, false, null, null, null, null,_analytics);
                var videoAudioMixAction = new VideoAudioMixAction(videoPath, audioPath, _path, new FfmpegHelper(), youTubeQualityInfo.m_formatType);
                
                DownloadAction = new ConvertAfterDownloadAction(videoAudioMixAction, new DownloadActionCompositor {
                    videoDownloadAction,
                    audioDownloadAction
                });
            }
            else {
                // Without an audio track the video goes straight to _path, and no analytics object
                // is passed. The accessibility handler is still attached.
                var simpleDownloadAction = new DownloadAction(_videoInfo, youTubeQualityInfo, _path, _errorHandler, _segmentCount, _fileOperations, _isPersistent, _downloader, null, null, null, null);
                simpleDownloadAction.ResourceAccessibilityChecked += OnResourceAccessibilityChecked;
                DownloadAction = simpleDownloadAction;
            }
        }
        
        /// <summary>
        /// Any non-YouTube quality info becomes a single direct download with no accessibility
        /// reporting.
        /// </summary>
        public void Visit(QualityInfo qualityInfo) {
            DownloadAction = new DownloadAction(_videoInfo, qualityInfo, _path, _errorHandler, _segmentCount, _fileOperations, _isPersistent, _downloader, null, null, null, null);
        }

        /// <summary>
        /// Each AccessibilityInfo value pairs a URL (Item1) with an HTTP status (Item2). Any status
        /// of 300 or more sends the first such entry as a failure event, e.g. status code: 404;
        /// url: followed by the URL. Otherwise a non-empty set sends a success event and an empty
        /// set sends nothing. Either event is sent only while the build toggle is enabled.
        /// </summary>
        private void OnResourceAccessibilityChecked(object sender, Downloader.ResourceAccessibilityCheckedEventArgs args) {
            if (args.AccessibilityInfo.Any(info => info.Value.Item2 >= 300)) {
                var firstInfo = args.AccessibilityInfo.First(info => info.Value.Item2 >= 300);
                if (Configuration.IsEnabled<Toggling.FoundlingBuildConfigToggle>()) {
                    _analytics.HandleEvent(new ReceivedWithFailEvent(string.Format("status code: {0}; url: {1}", firstInfo.Value.Item2, firstInfo.Value.Item1)));
                }
            }
            else if (args.AccessibilityInfo.Any() && Configuration.IsEnabled<Toggling.FoundlingBuildConfigToggle>()) {
                _analytics.HandleEvent(new ReceivedSuccessfullyEvent());
            }
        }
    }
}

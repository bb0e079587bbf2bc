/*
 * Uploads one local video file to YouTube through a resumable insert request and reports progress,
 * completion and failure through three events. Upload takes the credential from the authorization
 * provider, opens the file, sizes chunks from its length and starts the request. The request, file
 * stream, size and cancellation source stay in fields so that Stop, Resume and Cancel can act
 * later on the running upload. Stop cancels the token, Resume goes on only after such a
 * cancellation, and Cancel also closes the file. A failed upload or a received response closes the
 * file as well.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Services;
using Google.Apis.Upload;
using Google.Apis.YouTube.v3;
using Google.Apis.YouTube.v3.Data;

namespace NewApiYouTubeUpload
{
    /// <summary>
    /// Uploader for Youtube videos.
    /// </summary>
    public class NewApiYouTubeUploader
    {
        public event Action<int> ProgressChanged;
        public event Action<string> ResponseReceived;
        public event Action UploadFailed;
        /// <summary>
        /// Divisor for percentages; set to 0 after a failure, so any later progress reports 0.
        /// </summary>
        private long _fileSize;
        private VideosResource.InsertMediaUpload _videosInsertRequest;
        /// <summary>
        /// Replaced on every Upload and Resume, because a cancelled source cannot be reused.
        /// </summary>
        private CancellationTokenSource _tokenSource;
        private FileStream _fileStream;
        private readonly YouTubeAuthorizationProvider _youTubeAuthorizationProvider;

        /// <summary>
        /// Uploads the specified video.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <param name="videoTitle">The video title.</param>
        /// <param name="videoDescription">The video description.</param>
        /// <param name="tags">The tags.</param>
        /// <param name="privacyStatus">The privacy status.</param>
        public async Task Upload(string filePath, string videoTitle, string videoDescription, string[] tags, string privacyStatus)
        {
            // Signs in first, through the browser, if the provider holds no credential yet.
            YouTubeService youTubeService = InitializeYouTubeService(_youTubeAuthorizationProvider.GetUserCredential());

            Video video = GetVideo(videoTitle, videoDescription, tags, privacyStatus);

            // The stream stays open after Upload returns, so that Resume can read from it; it is
            // closed by Cancel, by a failure or by the response handler.
            _fileStream = new FileStream(filePath, FileMode.Open);
            _fileSize = _fileStream.Length;

            // The part list "snippet,status" matches the Snippet and Status set by GetVideo.
            _videosInsertRequest = youTubeService.Videos.Insert(video, "snippet,status", _fileStream, "video/*");
            _videosInsertRequest.ChunkSize = GetOptimalChunkSize(_fileSize);
            _videosInsertRequest.ProgressChanged += VideosInsertRequestOnProgressChanged;
            _videosInsertRequest.ResponseReceived += VideosInsertRequestOnResponseReceived;

            _tokenSource = new CancellationTokenSource();

            try
            {
                // A cancellation from Stop or Cancel that surfaces as TaskCanceledException is
                // swallowed, so the caller's await just returns.
                await _videosInsertRequest.UploadAsync(_tokenSource.Token);
            }
            catch (TaskCanceledException)
            {
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NewApiYouTubeUploader"/> class.
        /// </summary>
        /// <param name="youTubeAuthorizationProvider">The you tube authorization provider.</param>
        /// <param name="forceLogin">if set to <c>true</c> [force login].</param>
        public NewApiYouTubeUploader(YouTubeAuthorizationProvider youTubeAuthorizationProvider, bool forceLogin)
        {
            _youTubeAuthorizationProvider = youTubeAuthorizationProvider;
            // Resetting here makes the next Upload sign in again, because GetUserCredential finds
            // no cached credential.
            if (forceLogin)
            {
                _youTubeAuthorizationProvider.ResetAuthorization();
            }
        }

        /// <summary>
        /// Aims at about one hundredth of the file, rounded down to a multiple of the minimum.
        /// Example: 1,073,741,824 bytes / 100 = 10,737,418, and / 262,144 = 40, which gives
        /// 10,485,760. A 10 MB file gives 0 and falls back to the minimum.
        /// </summary>
        private static int GetOptimalChunkSize(long fileSize)
        {
            // The resumable upload takes chunks in whole multiples of 256 KB.
            var result = fileSize / 100 / ResumableUpload.MinimumChunkSize * ResumableUpload.MinimumChunkSize;
            return (int)Math.Max(ResumableUpload.MinimumChunkSize, result);
        }

        public async void Resume()
        {
            // Does nothing unless an upload exists and Stop or Cancel has cancelled its token.
            if (_tokenSource == null || !_tokenSource.IsCancellationRequested)
            {
                return;
            }

            _tokenSource = new CancellationTokenSource();

            try
            {
                await _videosInsertRequest.ResumeAsync(_tokenSource.Token);
            }
            catch (TaskCanceledException)
            {
            }
        }

        private static YouTubeService InitializeYouTubeService(UserCredential credential)
        {
            return new YouTubeService(new BaseClientService.Initializer
            {
                HttpClientInitializer = credential,
                ApplicationName = Assembly.GetExecutingAssembly().GetName().Name
            });
        }

        private static Video GetVideo(string videoTitle, string videoDescription, string[] tags, string privacyStatus)
        {
            return new Video
            {
                Snippet = new VideoSnippet
                {
                    Title = videoTitle,
                    Description = videoDescription,
                    Tags = tags,
                    CategoryId = "22"
                },
                Status = new VideoStatus
                {
                    PrivacyStatus = privacyStatus
                }
            };
        }

        public void Cancel()
        {
            Stop();
            // Disposal is checked because the response handler or a failure may already have
            // closed and cleared the stream.
            if (_fileStream != null)
            {
                _fileStream.Dispose();
                _fileStream = null;
            }
        }

        public void Stop()
        {
            _tokenSource?.Cancel();
        }

        /// <summary>
        /// Uses long arithmetic before dividing: 5,000,000 bytes of 20,000,000 gives 500,000,000 /
        /// 20,000,000 = 25.
        /// </summary>
        private int CalculatePercentage(long bytesSent)
        {
            return _fileSize == 0 ? 0 : (int)(bytesSent * 100 / _fileSize);
        }

        private void VideosInsertRequestOnProgressChanged(IUploadProgress progress)
        {
            switch (progress.Status)
            {
                case UploadStatus.Uploading:
                // A completed upload reports its final byte count, normally 100.
                case UploadStatus.Completed:
                    ProgressChanged?.Invoke(CalculatePercentage(progress.BytesSent));
                    break;
                case UploadStatus.Failed:
                    // A cancellation caused by Stop or Cancel is not reported as a failure.
                    if (!(progress.Exception is OperationCanceledException))
                    {
                        System.Console.WriteLine("An error prevented the upload from completing.\n{0}", progress.Exception);
                        // Zeroing the size comes before Cancel, so any later progress reports 0
                        // percent.
                        _fileSize = 0;
                        Cancel();
                        UploadFailed?.Invoke();
                    }

                    break;
            }
        }

        private void VideosInsertRequestOnResponseReceived(Video video)
        {
            // The server's reply means the file is no longer needed, so it is closed before the
            // new video id is passed on.
            _fileStream.Dispose();
            _fileStream = null;

            ResponseReceived?.Invoke(video.Id);
        }
    }
}

/*
 * Wraps one download of a chosen video quality as a stateful action with start, stop, pause, wait
 * and resume. It gets its downloader from the download manager; a persistent download first tries
 * to reuse one from PersistentDownloaders. Public calls change State at once, while the
 * downloader's Start and Pause calls are deferred through a MultiThreadQueue. A 500 ms timer polls
 * the downloader for progress and errors, and the manager's ended and removed events drive the
 * Finished, Error and file-removal paths. Every State change goes through the State setter, which
 * raises StateChanged and, for terminal states, DownloadIsTerminate.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Analytics;
using DownloaderCommon.CustomEventArgs;
using DownloaderCommon.Errors;
using DownloaderCommon.ErrorHandlers;
using DownloaderCommon.ThreadSafeQueue;
using AlvaLin;
using MyDownloader.Core;
using NLog;
using Timer = System.Timers.Timer;

namespace DownloaderCommon.Actions
{
    public class DownloadAction : IDownloadAction, IAction, IDownloadInfo, IWaitable, IPausable
    {
        /// <summary>
        /// Poll period in milliseconds; InitializeTimer applies it with AutoReset, so once started
        /// the timer fires every half second.
        /// </summary>
        private const int DownloadingTimerInterval = 500;
        private readonly int _segmentCount;
        private readonly bool _isPersistent;
        private readonly string _outputFileName;

        /// <summary>
        /// Prebuilt queue items, reused on every pause, resume and start, so each call queues the
        /// same delegate.
        /// </summary>
        private readonly IQueueAction _resume;
        private readonly IQueueAction _pause;
        private readonly IQueueAction _start;

        private readonly QualityInfo _qualityInfo;
        private readonly IErrorHandler _errorHandler;
        private readonly IFileOperations _fileOperations;
        private readonly IAnalytics _analytics;
        private readonly SingleVideoInfo _videoInfo;
        private readonly MultiThreadQueue _queue;

        /// <summary>
        /// Backing field for State; write it only through the State setter so that events and
        /// termination handling fire.
        /// </summary>
        private State _state;
        private Timer _progressTimer;
        private Detector _detector;
        private IDownloader _downloader;
        private DownloadError _downloadError;
        private IDownloadManager _downloadManager;
        private ResourceLocation _location;
        private IPersistentDownloaders _persistentDownloaders;
        /// <summary>
        /// _progress is the last value reported through ProgressChanged; _downloaded is what
        /// Processed reports when there is no downloader, 0 until FinishAction stores the file
        /// size.
        /// </summary>
        private double _progress;
        private double _downloaded;

        /// <summary>
        /// VPP-26. Defines if URL is public or private.
        /// </summary>
        public event EventHandler<MyDownloader.Core.Downloader.ResourceAccessibilityCheckedEventArgs> ResourceAccessibilityChecked;

        public DownloadAction(
            SingleVideoInfo videoInfo,
            QualityInfo qualityInfo,
            string path,
            IErrorHandler errorHandler,
            int segmentCount,
            IFileOperations fileOperations,
            bool isPersistent = false,
            IDownloader downloader = null,
            IDownloadManager downloadManager = null,
            ResourceLocation resourceLocation = null,
            IPersistentDownloaders persistentDownloaders = null,
            IAnalytics analytics = null)
        {
            // Only these three fields are set before the argument check; the rest are set after
            // it, so on invalid input the action keeps no path, video info or timer.
            _segmentCount = segmentCount;
            _fileOperations = fileOperations;
            _analytics = analytics;
            // May set State to Error through the setter; no handler can be subscribed yet, so
            // those events reach no one here.
            CheckInputArgumentsIsCorrect(path, videoInfo, qualityInfo);

            _queue = new MultiThreadQueue();
            _resume = new QueueAction(ResumeDownloading);
            _pause = new QueueAction(() => PauseDownloading("pausing/waiting"));
            // The lambda reads _downloader when the queue runs it, not now, so it uses whatever
            // downloader Initialize or Restart has set by then.
            _start = new QueueAction(() => _downloader.Start());

            // The heartbeat is started whatever the argument check decided, and is stopped through
            // DownloadIsTerminate.
            if (qualityInfo?.HeartBeatInfo != null)
            {
                Logger.Info("Initialize new HeatBeat Job");
                var hbMaintainer = new HeartBeatMaintainer(qualityInfo.HeartBeatInfo);
                DownloadIsTerminate += hbMaintainer.Stop;
                hbMaintainer.Start();
            }

            if (State != State.Error)
            {
                _outputFileName = path;
                _videoInfo = videoInfo;
                _qualityInfo = qualityInfo;
                _errorHandler = errorHandler;
                _isPersistent = isPersistent;
                _downloader = downloader;
                InitializeTimer();
                _downloaded = 0;
                // Created lets CheckIsDownloaderNotNull run Initialize lazily; Initialize then
                // moves on to Initialized, or to Error if no downloader could be added.
                State = State.Created;
                PersistentDownloaders = persistentDownloaders;
                DownloadManager = downloadManager;
                ResourceLocation = resourceLocation;
                Initialize();
            }
            else
            {
                if (videoInfo != null && !string.IsNullOrEmpty(videoInfo.m_url))
                {
                    Logger.Error("DownloadAction construction failed. Url: {0}", videoInfo.m_url);
                }
                else
                {
                    Logger.Error("DownloadAction construction failed. Url is unspecified");
                }
            }
        }

        public State State
        {
            get { return _state; }
            set
            {
                // Setting the current value again does nothing, so no event fires twice for the
                // same state.
                if (_state == value)
                {
                    return;
                }

                _state = value;

                // Error forces progress to 100, so a download failing at 40 percent reports 100.
                if (_state == State.Error)
                {
                    _progress = 100;
                    OnProgressChanged(Progress);
                }

                // Finished, Stopped and Error are terminal here; each fires DownloadIsTerminate,
                // which stops a heartbeat started in the constructor.
                if (_state == State.Finished || _state == State.Stopped || _state == State.Error)
                {
                    if (DownloadIsTerminate != null)
                    {
                        DownloadIsTerminate();
                    }
                }

                // StateChanged is raised last, after the progress and termination handlers, and
                // carries the current error, which is null until an error code is recorded.
                OnStateChanged(_state, Error);
            }
        }

        public event Action DownloadIsTerminate;

        public double Progress
        {
            get { return _progress; }
        }

        public IError Error
        {
            get { return _downloadError; }
        }

        public TimeSpan EstimatedTime
        {
            // Time left as reported by the downloader, or zero before one exists.
            get { return _downloader == null ? TimeSpan.Zero : _downloader.Left; }
        }

        public event ProgressChangedEventHandler ProgressChanged;

        private void OnProgressChanged(double progress)
        {
            var handler = ProgressChanged;
            if (handler != null)
            {
                handler(this, new ProgressChangedEventArgs(progress));
            }
        }

        public event StateChangedEventHandler StateChanged;

        public void OnStateChanged(State state, IError error = null)
        {
            var handler = StateChanged;
            if (handler != null)
            {
                handler(this, new StateChangedEventArgs(state, error));
            }
        }

        public event CompletedEventHandler Completed;

        public void OnCompleted(string outputFilename)
        {
            var handler = Completed;
            if (handler != null)
            {
                handler(this, new CompletedEventArgs(outputFilename));
            }
        }

        public void Start(object parameters)
        {
            // Only an Initialized action starts; calling it again once Working, or after Error,
            // does nothing.
            if (State != State.Initialized)
            {
                return;
            }
            
            CheckIsDownloaderNotNull();
            Logger.Info("DownloadAction is starting. Url: {0}", _videoInfo.m_url);

            // Persistent downloads also rerun quality detection in the background, which then
            // hands the downloader to the manager or replaces it.
            if (_isPersistent)
            {
                StartWithQualityInfoCheck();
            }
            if (_downloader != null)
            {
                _queue.Queue(_start);
            }
            
            // The timer and the Working state start at once; the downloader itself is started
            // later by the queue.
            _progressTimer.Start();
            State = State.Working;
        }

        public void Restart()
        {
            // Stop does nothing for a Finished action, but the downloader is still replaced and
            // State returns to Initialized, so Start can run a finished download again.
            Stop();
            // The stopped downloader is being removed, so Initialize takes a new one.
            _downloader = null;
            Initialize();
        }

        public void Stop()
        {
            // Without a timer the construction failed, and there is nothing to stop.
            if (State == State.Finished || _progressTimer == null)
            {
                return;
            }

            CheckIsDownloaderNotNull();
            Logger.Info("DownloadAction is stopping. Url: {0}", _videoInfo.m_url);

            // State becomes Stopped before the download is removed, so
            // DownloadManagerDownloadRemoved deletes the output file and
            // DownloadManagerDownloadEnded ignores the end.
            State = State.Stopped;
            StopTimerAndRemoveDownload();
        }

        public void Pause()
        {
            if (State != State.Working)
            {
                return;
            }

            // State changes at once; the downloader is paused only when the queue runs _pause.
            State = State.Paused;
            _queue.Queue(_pause);
        }

        public void Wait()
        {
            if (State != State.Paused && State != State.Working)
            {
                return;
            }

            // A Paused action is already paused, so only a Working one queues a pause; both end as
            // Waiting, which Continue can resume.
            if (State == State.Working)
            {
                _queue.Queue(_pause);
            }

            State = State.Waiting;
        }

        private void PauseDownloading(string status)
        {
            CheckIsDownloaderNotNull();
            Logger.Info("DownloadAction is " + status + ". Url: {0}", _videoInfo.m_url);

            if (_downloader != null)
            {
                _downloader.Pause();
            }
        }

        public int Continue(int count)
        {
            // Returns 1 when the action is or becomes active, else 0: a negative count gives 0, a
            // state for which IsWorkingInQueue holds gives 1, Waiting resumes and Initialized
            // starts (both 1), and any other state gives 0.
            if (count < 0)
            {
                return 0;
            }

            if (State.IsWorkingInQueue())
            {
                return 1;
            }

            if (State != State.Initialized && State != State.Waiting)
            {
                return 0;
            }

            if (State == State.Waiting)
            {
                State = State.Working;
                _queue.Queue(_resume);
            }

            // Not reached after resuming from Waiting, because State is then Working.
            if (State == State.Initialized)
            {
                Start(null);
            }

            return 1;
        }

        public void Resume()
        {
            if (State != State.Paused)
            {
                return;
            }

            // As in Pause, State changes first and the downloader restarts when the queue runs
            // _resume.
            State = State.Working;
            _queue.Queue(_resume);
        }

        private void ResumeDownloading()
        {
            CheckIsDownloaderNotNull();
            Logger.Info("DownloadAction is resuming. Url: {0}", _videoInfo.m_url);
            _downloader?.Start();
            // The timer is restarted because ProgressTimerElapsed stops it when the downloader
            // reports an error.
            _progressTimer.Start();
        }

        public IPersistentDownloaders PersistentDownloaders
        {
            // Falls back to the shared PersistentDownloaders.Instance when none was injected.
            get { return _persistentDownloaders ?? DownloaderCommon.PersistentDownloaders.Instance; }
            set { _persistentDownloaders = value; }
        }

        public ResourceLocation ResourceLocation
        {
            // Without an injected location, a new one is built from the video and quality info on
            // every read.
            get { return _location ?? ResourceLocation.FromQualityInfo(_videoInfo, _qualityInfo); }
            set { _location = value; }
        }

        public IDownloadManager DownloadManager
        {
            // Falls back to the shared DownloadManager.Instance when none was injected.
            get { return _downloadManager ?? MyDownloader.Core.DownloadManager.Instance; }
            set { _downloadManager = value; }
        }

        public double Processed
        {
            // Amount transferred by the downloader; without one, the file size stored by
            // FinishAction, or 0.
            get { return _downloader?.Transfered ?? _downloaded; }
        }

        public double Speed
        {
            // Rate divided by 1024, so a Rate of 2048 gives 2; 0 without a downloader.
            get { return _downloader == null ? 0 : _downloader.Rate / 1024; }
        }

        public int SpeedLimit
        {
            // Ignored while there is no downloader; the value is not kept for a later one.
            set
            {
                if (_downloader != null)
                {
                    _downloader.SpeedLimit = value;
                }
            }
        }

        public System.Collections.Generic.List<string> TempPathes
        {
            // A new single-item list holding the output path on each read.
            get { return new System.Collections.Generic.List<string> { _outputFileName }; }
        }

        private void InitializeTimer()
        {
            _progressTimer = new Timer { Interval = DownloadingTimerInterval };
            _progressTimer.Elapsed += ProgressTimerElapsed;
            _progressTimer.AutoReset = true;
        }

        private void StartWithQualityInfoCheck()
        {
            // Detection runs on a task that polls Detector.isCompleted every 100 ms, so Start
            // returns without waiting for it.
            Task.Factory.StartNew(
                    () =>
                    {
                        _detector = new Detector();
                        _detector.Open(_videoInfo, DetectMode.DetectQualityInfo);
                        while (!_detector.isCompleted)
                        {
                            Thread.Sleep(100);
                        }

                        HandlePersistentDownloadDetectResult();
                    })
                .ContinueWith(t => { throw t.Exception; }, TaskContinuationOptions.OnlyOnFaulted);
        }

        private void HandlePersistentDownloadDetectResult()
        {
            // A missing detector or a non-zero detector error replaces _downloader with a newly
            // added download instead of the persistent one.
            if (_detector == null || _detector.Error != 0)
            {
                ReinitializePersistentDownload();
                return;
            }

            // On success the existing persistent downloader is handed to the manager.
            DownloadManager.Add(_downloader, false);
        }

        private void ReinitializePersistentDownload()
        {
            AddVideoToDownloadManager();
        }

        private void Initialize()
        {
            // Handlers are removed before being added, so repeated calls from Restart or
            // CheckIsDownloaderNotNull leave one subscription each.
            DownloadManager.DownloadEnded -= DownloadManagerDownloadEnded;
            DownloadManager.DownloadRemoved -= DownloadManagerDownloadRemoved;
            DownloadManager.ResourceAccessibilityChecked -= ResourceAccessibilityCheckedHandler;
            DownloadManager.DownloadEnded += DownloadManagerDownloadEnded;
            DownloadManager.DownloadRemoved += DownloadManagerDownloadRemoved;
            DownloadManager.ResourceAccessibilityChecked += ResourceAccessibilityCheckedHandler;

            // An injected downloader is kept; Restart clears the field first to force a new one.
            if (_downloader == null)
            {
                SetDownloader();
            }

            // AddVideoToDownloadManager sets Error when the manager throws; otherwise the action
            // becomes Initialized and can be started.
            if (State != State.Error)
            {
                State = State.Initialized;
                Logger.Info("DownloadAction has successfully initilized. Url: {0}", _videoInfo.m_url);
            }
            else
            {
                Logger.Info("DownloadAction initialisation failed. Url: {0}", _videoInfo.m_url);
            }
        }

        private void ResourceAccessibilityCheckedHandler(object sender, MyDownloader.Core.Downloader.ResourceAccessibilityCheckedEventArgs args)
        {
            ResourceAccessibilityChecked?.Invoke(sender, args);
        }

        private void SetDownloader()
        {
            if (_isPersistent)
            {
                // Looks up an existing downloader by the quality URL and adds a new download only
                // when none is found.
                IDownloader downloader = PersistentDownloaders.GetDownloader(_qualityInfo.m_url);
                if (downloader != null)
                {
                    _downloader = downloader;
                }
                else
                {
                    AddVideoToDownloadManager();
                }
            }
            else
            {
                AddVideoToDownloadManager();
            }
        }

        private void AddVideoToDownloadManager()
        {
            try
            {
                // Any exception from the manager becomes InitializationError and the Error state
                // instead of propagating to the caller.
                _downloader = DownloadManager.Add(ResourceLocation, _outputFileName, false, _segmentCount);
            }
            catch (Exception e)
            {
                Logger.Error("DownloadAction failed to add video to DownloadManager with error: \"{0}\"; Url: {1}", e.Message, _videoInfo.m_url);
                _downloadError = DownloadError.InitializationError;
                State = State.Error;
            }
        }

        private void ProgressTimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Runs on a thread-pool thread every 500 ms while the timer is enabled.
            CheckIsDownloaderNotNull();

            // A non-zero downloader error stops polling, maps the code to a DownloadError and
            // queues a pause of the downloader.
            if (_downloader.Error != 0)
            {
                _progressTimer.Stop();
                SetErrorState();
                _queue.Queue(_pause);
            }

            // Progress is pushed for every state except Finished, whose 100 FinishAction has
            // already reported.
            if (State != State.Finished)
            {
                UpdateProgress();
            }
        }

        private void UpdateProgress()
        {
            CheckIsDownloaderNotNull();
            // ProgressChanged is raised only when the value changes; readings of 42 then 42 raise
            // it once.
            if (_progress != _downloader.Progress)
            {
                _progress = _downloader.Progress;
                OnProgressChanged(_progress);
            }
        }

        private void CheckInputArgumentsIsCorrect(string path, SingleVideoInfo videoInfo, QualityInfo qualityInfo)
        {
            // Both checks run; when both fail, the later InitializationError replaces
            // SaveFolderPathIsEmpty, so a blank path with null videoInfo reports
            // InitializationError.
            if (string.IsNullOrWhiteSpace(path))
            {
                _downloadError = DownloadError.SaveFolderPathIsEmpty;
                State = State.Error;
            }

            if (videoInfo == null || qualityInfo == null)
            {
                _downloadError = DownloadError.InitializationError;
                State = State.Error;
            }
        }

        private void RemoveFileAsync()
        {
            // The delete runs on a thread-pool thread, so the removal event handler returns
            // without waiting for it.
            ThreadPool.QueueUserWorkItem(_ =>
            {
                _fileOperations.RemoveFile(_outputFileName);
            });
        }

        private void FinishAction()
        {
            Logger.Info("DownloadAction finished. Url: {0}", _videoInfo.m_url);
            // The file size and 100 are stored before State becomes Finished, so StateChanged
            // listeners read final values; ProgressChanged and Completed follow.
            _downloaded = _downloader.FileSize;
            _progress = 100;
            State = State.Finished;
            OnProgressChanged(_progress);
            OnCompleted(_outputFileName);
        }

        private void SetErrorState()
        {
            // The downloader's numeric error is translated by the injected error handler and cast
            // to DownloadError for Error.
            _downloadError = (DownloadError)_errorHandler.ParseError(_downloader.Error);
            State = State.Error;
        }

        private void CheckIsDownloaderNotNull()
        {
            // A missing downloader is created lazily only while still Created; in any other state
            // only the error code is recorded, and State stays as it is.
            if (_downloader == null)
            {
                if (State == State.Created)
                {
                    Initialize();
                }
                else
                {
                    _downloadError = DownloadError.InitializationError;
                }
            }
        }

        private void StopTimerAndRemoveDownload()
        {
            _progressTimer.Stop();
            // Copied to a local first, so the queued removal targets this downloader even after
            // Restart nulls the field.
            var downloader = _downloader;
            ThreadPool.QueueUserWorkItem(_ =>
            {
                DownloadManager.RemoveDownload(downloader);
            });
        }

        private void DownloadManagerDownloadRemoved(object sender, DownloaderEventArgs e)
        {
            // The manager raises this for every download, so only events for this action's
            // downloader are handled.
            if (e.Downloader != _downloader)
            {
                return;
            }

            // Once the download is removed, accessibility events are no longer forwarded.
            DownloadManager.ResourceAccessibilityChecked -= ResourceAccessibilityCheckedHandler;

            // Only a stopped download deletes its output file; other removals keep it.
            if (State == State.Stopped)
            {
                RemoveFileAsync();
            }
        }

        private void DownloadManagerDownloadEnded(object sender, DownloaderEventArgs e)
        {
            if (e.Downloader != _downloader)
            {
                return;
            }

            DownloadManager.ResourceAccessibilityChecked -= ResourceAccessibilityCheckedHandler;

            // An error already set by the timer is only logged here.
            if (State == State.Error)
            {
                Logger.Error("DownloadAction ended with error code: {0}", e.Downloader.Error);
                return;
            }

            // A Finished or Stopped action has already been handled, so a late end event is
            // ignored.
            if (State == State.Finished || State == State.Stopped)
            {
                return;
            }

            // A non-zero error at the end sets Error, stops the timer and removes the download;
            // otherwise FinishAction reports completion.
            if (_downloader.Error != 0)
            {
                Logger.Error("DownloadAction ended with error code: {0}", _downloader.Error);
                SetErrorState();
                StopTimerAndRemoveDownload();
            }
            else
            {
                FinishAction();
            }
        }

        /// <summary>
        /// One NLog logger shared by all instances.
        /// </summary>
        private static readonly Logger Logger = NLog.LogManager.GetCurrentClassLogger();
    }
}

/*
 * Runs a download action and then a conversion action as one download action, merging both
 * children's states and errors into its own and passing on the download's progress, speed and size
 * figures. When the download reports Completed, control switches to the conversion, which is
 * started with no parameters. Start and Stop reach whichever child is current, while Pause,
 * Resume, Wait, Continue and SpeedLimit always reach the download. Completed is raised only once
 * both children report Finished.
 */
using System.Collections.Generic;
using System.Linq;
using DownloaderCommon.CustomEventArgs;
using DownloaderCommon.Errors;

namespace DownloaderCommon.Actions
{
    public class ConvertAfterDownloadAction : IDownloadAction, IAction
    {
        private readonly IStatefulProcess _convertAction;
        private readonly IDownloadAction _downloadAction;
        /// <summary>
        /// The child that Start and Stop reach: it begins as the download, becomes the conversion
        /// once the download completes, and goes back to the download on Restart.
        /// </summary>
        private IStatefulProcess _currentAction;
        private State _state;
        private double _progress;

        public ConvertAfterDownloadAction(IStatefulProcess convertAction, IDownloadAction downloadAction)
        {
            _convertAction = convertAction;
            _downloadAction = downloadAction;
            _currentAction = _downloadAction;
            // This is subscribed before the shared handlers below, so on the download's Completed
            // event it runs first, and the conversion has already been started when
            // ActionOnCompleted checks both states.
            _downloadAction.Completed += DownloadActionCompleted;

            SubscribeToDownloadActionEvents(_downloadAction);
            SubscribeToConvertActionEvents(_convertAction);

            State = State.Initialized;
            UpdateState();
        }

        private void SubscribeToDownloadActionEvents(IDownloadAction action)
        {
            action.StateChanged += ActionOnStateChanged;
            action.Completed += ActionOnCompleted;
            action.ProgressChanged += ActionOnProgressChanged;
        }

        private void SubscribeToConvertActionEvents(IStatefulProcess statefulProcess)
        {
            statefulProcess.StateChanged += ActionOnStateChanged;
            statefulProcess.Completed += ActionOnCompleted;
        }

        private void ActionOnStateChanged(object sender, StateChangedEventArgs stateChangedEventArgs)
        {
            UpdateState();
        }

        private void UpdateState()
        {
            // The conversion is listed first, so if both children are in error its error is the
            // one reported. Error is set before State because the State setter sends the current
            // Error with StateChanged.
            var actions = new List<IStatefulProcess> { _convertAction, _downloadAction };

            Error = actions
                .Where(action => action.State.IsError())
                .Select(action => action.Error)
                .FirstOrDefault();
            State = actions.Select(action => action.State).GetForegroundStateWhenErrorImportant();
        }

        private void ActionOnCompleted(object sender, CompletedEventArgs completedEventArgs)
        {
            var actions = new List<IStatefulProcess> { _convertAction, _downloadAction};
            string outputFileName = (string)completedEventArgs.Result;
            // For example, a Completed from the download while the conversion is still Working
            // does nothing. The later Completed from the conversion, with both Finished, raises
            // this object's Completed with the conversion's result.
            if (actions.Select(action => action.State).All(state => state == State.Finished))
            {
                State = State.Finished;
                OnCompleted(outputFileName);
            }
        }

        private void ActionOnProgressChanged(object sender, ProgressChangedEventArgs progressChangedEventArgs)
        {
            Progress = GetTotalProgress();
        }

        /// <summary>
        /// Overall progress is the download's progress alone; the conversion step adds nothing to
        /// it.
        /// </summary>
        private double GetTotalProgress()
        {
            return _downloadAction.Progress;
        }

        private void OnProgressChanged(double progress)
        {
            var handler = ProgressChanged;
            if (handler != null)
                handler(this, new ProgressChangedEventArgs(progress));
        }

        #region IStatefulProcess

        private void DownloadActionCompleted(object sender, CompletedEventArgs e)
        {
            _currentAction = _convertAction;
            // The conversion is started with null, whatever parameters Start first received.
            _convertAction.Start(null);
        }
        public void Start(object parameters)
        {
            _currentAction.Start(parameters);
        }

        public void Stop()
        {
             _currentAction.Stop();
        }

        public void Restart()
        {
            // Only the download is restarted; the conversion is started again by
            // DownloadActionCompleted when the download completes.
            _currentAction = _downloadAction;
            _downloadAction.Restart();
        }
        public event StateChangedEventHandler StateChanged;

        public void OnStateChanged(State state, IError error = null)
        {
            var handler = StateChanged;
            if (handler != null) 
                handler(this, new StateChangedEventArgs(state, error));
        }

        private void OnCompleted(string outputFilename)
        {
            var handler = Completed;
            if (handler != null)
                handler(this, new CompletedEventArgs(outputFilename));
        }
        public event CompletedEventHandler Completed;

        public State State
        {
            get { return _state; }
            private set
            {
                if (_state == value)
                    return;
                _state = value;
                OnStateChanged(_state, Error);
            }
        }

        public IError Error { get; private set; }

        #endregion

        #region IDownloadAction

        public event ProgressChangedEventHandler ProgressChanged;

        public double Progress
        {
            get { return _progress; }
            // Unlike State, every assignment raises ProgressChanged, even when the value is
            // unchanged.
            private set
            {
                _progress = value;
                OnProgressChanged(_progress);
            }
        }

        public System.TimeSpan EstimatedTime
        {
            get { return _downloadAction.EstimatedTime; }
        }

        public List<string> TempPathes
        {
            get { return _downloadAction.TempPathes; }
        }

        public double Processed
        {
            get { return _downloadAction.Processed; }
        }

        public double Speed
        {
            get { return _downloadAction.Speed; }
        }

        public int SpeedLimit
        {
            set
            {
                _downloadAction.SpeedLimit = value;
            }
        }

        public void Wait()
        {
            // The merged state and error are refreshed before blocking in the download's Wait.
            UpdateState();
            _downloadAction.Wait();
        }

        public int Continue(int count)
        {
            UpdateState();
            return _downloadAction.Continue(count);
        }

        public void Pause()
        {
            _downloadAction.Pause();
        }

        public void Resume()
        {
            _downloadAction.Resume();
        }
        #endregion
    }
}

/*
 * Combines several download actions into one: each added action is subscribed to, and its state,
 * error, progress and completion events are folded into the compositor's own. Commands such as
 * Start, Stop, Pause and SpeedLimit are passed to every child in the order added. The read-only
 * figures are aggregated across the children as average progress, largest estimated time, summed
 * processed amount and speed, and concatenated temp paths. Completed is raised when a child
 * completes and all children are Finished, and the children can be enumerated.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DownloaderCommon.CustomEventArgs;
using DownloaderCommon.Errors;

namespace DownloaderCommon.Actions
{
    /// <summary>
    /// Контроллер дейсвтий, агрегирует состояния имен файлов, прогресса и показывет что скачали до конца
    /// </summary>
    public class DownloadActionCompositor : IDownloadAction, IAction, IEnumerable<IDownloadAction>
    {
        private State _state;
        private double _progress;

        /// <summary>
        /// Children are kept in the order added. There is no way to remove one, and each command
        /// only reaches children added before it is issued.
        /// </summary>
        private readonly IList<IDownloadAction> _actions = new List<IDownloadAction>();
        

        public DownloadActionCompositor()
        {
            State = State.Initialized;
        }

        public void Add(IDownloadAction action)
        {
            _actions.Add(action);
            SubscribeToActionEvents(action);
            // The compositor's state and error reflect the new child at once, without waiting for
            // that child's next event.
            UpdateStates();
        }

        private void SubscribeToActionEvents(IDownloadAction action)
        {
            action.StateChanged += ActionOnStateChanged;
            action.Completed += ActionOnCompleted;
            action.ProgressChanged += ActionOnProgressChanged;
        }

        private void ActionOnCompleted(object sender, CompletedEventArgs completedEventArgs)
        {
            string outputFileName = (string)completedEventArgs.Result;
            // The result passed on is the file name of the child whose completion finished the
            // set, not a list of all outputs.
            if (_actions.Select(action => action.State).All(state => state == State.Finished))
            {
                State = State.Finished;
                OnCompleted(outputFileName);
            }
        }

        private void ActionOnProgressChanged(object sender, ProgressChangedEventArgs progressChangedEventArgs)
        {
            Progress = GetTotalProgress();
        }

        private void OnProgressChanged(double progress)
        {
            var handler = ProgressChanged;
            if (handler != null)
                handler(this, new ProgressChangedEventArgs(progress));
        }

        private void OnCompleted(string outputFilename)
        {
            var handler = Completed;
            if (handler != null)
                handler(this, new CompletedEventArgs(outputFilename));
        }

        #region IStatefulProcess

        public void OnStateChanged(State state, IError error = null)
        {
            var handler = StateChanged;
            if (handler != null)
                handler(this, new StateChangedEventArgs(state, error));
        }

        private void ActionOnStateChanged(object sender, StateChangedEventArgs stateChangedEventArgs)
        {
            UpdateStates();
        }

        private void UpdateStates()
        {
            // With several children in error, the error of the earliest added one is reported.
            // Error is set before State so that the StateChanged event carries it.
            Error = _actions
                .Where(action => action.State.IsError())
                .Select(action => action.Error)
                .FirstOrDefault();
            State = _actions.Select(action => action.State).GetForegroundStateWhenErrorImportant();
        }

        private double GetTotalProgress()
        {
            var totalProgress = 0d;
            // Average throws on an empty sequence, so with no children progress stays 0. With two
            // children at 40 and 80, it is 60.
            if (_actions.Any())
            {
                totalProgress = _actions.Average(action => action.Progress);
            }
            return totalProgress;
        }

        public void Start(object parameters)
        {
            foreach (var action in _actions)
                action.Start(parameters);
        }

        public void Stop()
        {
            foreach (var action in _actions)
                action.Stop();
        }

        public void Restart()
        {
            foreach (var action in _actions)
                action.Restart();
        }
        public event StateChangedEventHandler StateChanged;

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
            private set
            {
                _progress = value;
                OnProgressChanged(_progress);
            }
        }

        /// <summary>
        /// Возвращает информацию по оставшемуся времени скачивания, так как мы работаем синхронно
        /// важным считаем показать наидольшее время из всех загрузчиков
        /// </summary>
        public System.TimeSpan EstimatedTime
        {
            // DefaultIfEmpty gives TimeSpan.Zero when there are no children, instead of letting
            // Max throw.
            get { return _actions.Select(action => action.EstimatedTime).DefaultIfEmpty().Max();}
        }

        /// <summary>
        /// Необходимо для удаления временных файлов
        /// </summary>
        public List<string> TempPathes
        {
            // A new list is built on each read, so changing it does not change the children's
            // lists.
            get { return _actions.SelectMany(action => action.TempPathes).ToList(); }
        }

        /// <summary>
        /// Всего скачано, используем для отслеживания скорости скачивания
        /// </summary>
        public double Processed
        {
            get { return _actions.Sum(action => action.Processed); }
        }

        /// <summary>
        /// Сумма скоростей скачивания
        /// </summary>
        public double Speed
        {
            get { return _actions.Sum(action => action.Speed); }
        }

        public int SpeedLimit
        {
            set
            {
                foreach (var action in _actions)
                    action.SpeedLimit = value;
            }
        }

        public void Wait()
        {
            foreach (var action in _actions)
                action.Wait();
        }

        public int Continue(int count)
        {
            // Sum calls Continue on every child. The result is 1 when the summed results exceed
            // zero and 0 otherwise: children returning 0 and 2 give 1, and no children give 0.
            var sum = _actions.Sum(action => action.Continue(count));
            if (sum > 0)
                return 1;
            return 0;
        }

        public void Pause()
        {
            foreach (var action in _actions)
                action.Pause();
        }

        public void Resume()
        {
            foreach (var action in _actions)
                action.Resume();
        }
        #endregion

        public IEnumerator<IDownloadAction> GetEnumerator()
        {
            return _actions.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}

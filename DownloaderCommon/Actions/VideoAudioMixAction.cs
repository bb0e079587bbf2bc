/*
 * Mixes a separate video file and audio file into one output file with ffmpeg, copying the streams
 * into a Matroska or MP4 container chosen by the format type. Start moves the state from
 * Initialized to Working and runs the mix on a task, after creating the output directory if it is
 * absent. A continuation then either sets Finished and raises Completed with the output path, or
 * sets Error with the returned error.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using DownloaderCommon.CustomEventArgs;
using DownloaderCommon.Errors;
using AlvaLin;

namespace DownloaderCommon.Actions
{
    public class VideoAudioMixAction : IStatefulProcess
    {
        private readonly string _inputVideoFile;
        private readonly string _inputAudioFile;
        private readonly string _outputFile;
        private readonly IFfmpegHelper _ffmpegHelper;
        private readonly FormatType _formatType;
        private State _state;

        public VideoAudioMixAction(string inputVideoFile,
            string inputAudioFile,
            string outputFile,
            IFfmpegHelper ffmpegHelper, 
            FormatType formatType)
        {
            _inputVideoFile = inputVideoFile;
            _inputAudioFile = inputAudioFile;
            _outputFile = outputFile;
            _ffmpegHelper = ffmpegHelper;
            _formatType = formatType;
            State = State.Initialized;
        }

        private IError StartVideoAudioJoin()
        {
            // A failure to create the directory is returned before ffmpeg is run.
            var directoryError = TryCreateDirectoryIfNeeded();
            if (directoryError != null)
                return directoryError;
            try
            {
                // The placeholders are {0} for video, {1} for audio and {2} for output. "-codec
                // copy" copies the streams without re-encoding, "-y" overwrites an existing
                // output, and "-nostdin" keeps ffmpeg from reading standard input. Any format
                // other than MKV gives MP4.
                var args = _formatType == FormatType.MKV
                    ? "-i \"{0}\" -i \"{1}\" -codec copy -y -nostdin -f matroska \"{2}\""
                    : "-i \"{0}\" -i \"{1}\" -codec copy -y -nostdin -f mp4 \"{2}\"";
                //http://ffmpeg.org/ffmpeg.html#toc-Description
                _ffmpegHelper.Start(args, _inputVideoFile, _inputAudioFile, _outputFile);
                // The inputs go only after a successful mix, so a restart can mix them again.
                DeleteInputFiles();
            }
            catch (Exception)
            {
                return ConversionError.CantCreateDirectory;
            }
            return null;
        }

        private IError TryCreateDirectoryIfNeeded()
        {
            try
            {
                var createDirectoryIfNeeded = !Directory.Exists(Path.GetDirectoryName(_outputFile));
                if(createDirectoryIfNeeded)
                    Directory.CreateDirectory(Path.GetDirectoryName(_outputFile));
            }
            catch (Exception)
            {
                return DownloadError.WriteToFile;
            }
            return null;
        }

        protected void DeleteInputFiles()
        {
            DeleteFile(_inputVideoFile);
            DeleteFile(_inputAudioFile);
        }

        /// <summary>
        /// Only IOException is swallowed here; other exceptions reach the caller, where
        /// StartVideoAudioJoin's catch turns them into an error result.
        /// </summary>
        private static void DeleteFile(string file)
        {
            try
            {
                if (File.Exists(file))
                {
                    File.Delete(file);
                }
            }
            catch (IOException)
            {
                //No logger at this level
            }
        }

        #region IStatefulProcess
        public void Start(object parameters)
        {
            // Start runs only from Initialized, so calling it in any other state does nothing;
            // Restart resets the state first.
            if (State != State.Initialized)
                return;
            State = State.Working;
            // The task is created unstarted and is started only after the continuation is
            // attached.
            var task = new Task<IError>(StartVideoAudioJoin);
            task.ContinueWith(finishedTask =>
            {
                // A stop while ffmpeg ran stands; the result does not override it.
                if (State == State.Stopped)
                    return;
                // Error is assigned before State so that the StateChanged event carries it.
                if (finishedTask.Result != null)
                {
                    Error = finishedTask.Result;
                    State = State.Error;
                } else
                {
                    State = State.Finished;
                    OnCompleted(new CompletedEventArgs(_outputFile));
                }
            });
            task.Start();
        }

        public void Stop()
        {
            // Only the state changes; a running task is not cancelled.
            State = State.Stopped;
        }

        public void Restart()
        {
            // Forcing Initialized lets Start run again from any state, including Finished, Error
            // or Stopped.
            State = State.Initialized;
            Start(null);
        }

        public event StateChangedEventHandler StateChanged;

        protected virtual void OnStateChanged(StateChangedEventArgs e)
        {
            var handler = StateChanged;
            if (handler != null) 
                handler(this, e);
        }

        public event CompletedEventHandler Completed;

        protected virtual void OnCompleted(CompletedEventArgs e)
        {
            var handler = Completed;
            if (handler != null)
                handler(this, e);
        }

        public State State
        {
            get { return _state; }
            private set {
                if (_state == value)
                    return;
                _state = value;
                OnStateChanged(new StateChangedEventArgs(State, Error));
            }
        }

        public IError Error { get; private set; }
        #endregion
    }
}

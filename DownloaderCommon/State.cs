/*
 * Models a download's lifecycle state as a closed set of shared instances instead of an enum. The
 * constructor is private, so the eight static fields are the only State objects, and reference
 * comparison through == or List.Contains works for them. Each instance holds an int code and maps
 * it to its display name. Two static lists group the states a queue treats as waiting and as
 * working.
 */
using System.Collections.Generic;

namespace DownloaderCommon
{
    public class State
    {
        public static readonly State Created = new State(CreatedValue);
        public static readonly State Initialized = new State(InitializedValue);
        public static readonly State Paused = new State(PausedValue);
        public static readonly State Working = new State(WorkingValue);
        public static readonly State Stopped = new State(StoppedValue);
        public static readonly State Finished = new State(FinishedValue);
        public static readonly State Error = new State(ErrorValue);
        public static readonly State Waiting = new State(WaitingValue);
        
        /// <summary>
        /// Static readonly fields initialize in textual order, so these lists must stay below the
        /// instances they hold; placed above them, they would contain nulls.
        /// </summary>
        public static readonly IList<State> QueueWaitingStates = new List<State>
        {
             Initialized, 
             Waiting
        };
        
        public static readonly IList<State> QueueWorkingStates = new List<State>
        {
             Working, 
             Paused
        };

        /// <summary>
        /// The codes are distinct powers of two plus -1 for Error, and they are only compared by
        /// value.
        /// </summary>
        private const int CreatedValue = 0;
        private const int InitializedValue = 1;
        private const int PausedValue = 2;
        private const int WorkingValue = 4;
        private const int StoppedValue = 8;
        private const int FinishedValue = 16;
        private const int WaitingValue = 32;
        private const int ErrorValue = -1;

        private const string CreatedString = "Created";
        private const string InitializedString = "Initialized";
        private const string PausedString = "Paused";
        private const string WorkingString = "Working";
        private const string StoppedString = "Stopped";
        private const string FinishedString = "Finished";
        private const string WaitingString = "Waiting";
        private const string ErrorString = "Error";

        int _state;


        State(int state)
        {
            _state = state;
        }

        /// <summary>
        /// True for Working and Paused, the same two states as IsInProgress.
        /// </summary>
        public bool IsPauseResumeAvailable()
        {
            switch (_state)
            {
                case WorkingValue:
                case PausedValue:
                    return true;
            }

            return false;
        }
        
        public bool IsInProgress
        {
            get
            {
                return _state == State.WorkingValue || this._state == State.PausedValue;
            }
        }

        public string Name
        {
            get
            {
                return GetStringByValue(_state);
            }
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// A code without a name would give an empty string; with the private constructor, only the
        /// listed codes exist.
        /// </summary>
        static string GetStringByValue(int value)
        {
            switch (value)
            {
                case CreatedValue: return CreatedString;
                case InitializedValue: return InitializedString;
                case PausedValue: return PausedString;
                case WorkingValue: return WorkingString;
                case StoppedValue: return StoppedString;
                case FinishedValue: return FinishedString;
                case ErrorValue: return ErrorString;
                case WaitingValue: return WaitingString;
            }

            return string.Empty;
        }
    }
}

/*
 * Adds queries over State values: single-state checks, queue membership, and a summary state for a
 * group of downloads chosen by priority. Both summary methods count the non-null states and return
 * the first state in their priority list that appears at least once. If none of the priority
 * states appears, they fall back to Initialized.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DownloaderCommon
{
    public static class StateExtensions
    {
        static State GetForegroundState(this IEnumerable<State> states, IEnumerable<State> priorities)
        {
            // Nulls are dropped first. Grouping and the dictionary use State's default reference
            // equality, which holds up because only the shared instances exist.
            var countedStates = states
                .Where(state => state != null)
                .GroupBy(
                    currentState => currentState,
                    (state, groupedStates) => new { State = state, Count = groupedStates.Count()}
                )
                .ToDictionary(stateCount => stateCount.State, stateCount => stateCount.Count);

            // A key exists only with a count of at least 1, so this is a presence check. With the
            // default order, Finished, Error and Paused give Paused; an empty input gives
            // Initialized.
            return priorities.FirstOrCustomDefault(priority => {
                int count;
                return countedStates.TryGetValue(priority, out count) && count > 0;
            },State.Initialized);
        }

        /// <summary>
        /// Works like FirstOrDefault with a chosen fallback, and it stops at the first match
        /// because Where is lazy.
        /// </summary>
        public static T FirstOrCustomDefault<T>(this IEnumerable<T> enumerable, Func<T, bool> predicate, T defaultValue)
        {
          foreach (var item in enumerable.Where(predicate))
          {
            return item;
          }

          return defaultValue;
        }

        public static State GetForegroundState(this IEnumerable<State> states)
        {
            var statePriorities = new List<State>
            {
                State.Working,
                State.Paused,
                State.Waiting,
                State.Initialized,
                State.Stopped,
                State.Finished,
                State.Error
            };

            return GetForegroundState(states, statePriorities);
        }

        /// <summary>
        /// Error outranks everything, so the same Finished, Error and Paused input gives Error
        /// here. Stopped also ranks above Initialized in this order.
        /// </summary>
        public static State GetForegroundStateWhenErrorImportant(this IEnumerable<State> states)
        {
            var statePriorities = new List<State>
            {
                State.Error,
                State.Working,
                State.Paused,
                State.Waiting,
                State.Stopped,
                State.Initialized,
                State.Finished
            };

            return GetForegroundState(states, statePriorities);
        }

        public static bool IsWaitingInQueue(this State state)
        {
            return State.QueueWaitingStates.Contains(state);
        }

        public static bool IsWorkingInQueue(this State state)
        {
            return State.QueueWorkingStates.Contains(state);
        }

        public static bool IsWorkingPausedWaiting(this State state)
        {
            return state.IsWorkingPaused() || state == State.Waiting;
        }

        public static bool IsWorkingPaused(this State state)
        {
            return state.IsWorking() || state.IsPaused();
        }

        public static bool IsError(this State state)
        {
            return state == State.Error;
        }

        public static bool IsWorking(this State state)
        {
            return state == State.Working;
        }

        public static bool IsPaused(this State state)
        {
            return state == State.Paused;
        }

        public static bool IsFinished(this State state)
        {
            return state == State.Finished;
        }

        public static bool IsWaiting(this State state)
        {
            return state == State.Waiting;
        }

        /// <summary>
        /// Same test as IsWaitingInQueue: true for Initialized or Waiting.
        /// </summary>
        public static bool IsQueued(this State state)
        {
            return State.QueueWaitingStates.Contains(state);
        }
    }
}

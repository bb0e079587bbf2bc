/*
 * Drives the pack purchase dialog as a Stateless state machine: barrier or offer, a PayPal or
 * FastSpring checkout, key entry, acceptance, a success dialog and completion. Callers push
 * triggers through Fire, optionally with one argument such as the chosen offer or the typed key.
 * Entry actions turn each state change into a public event raised through the injected IExecutor,
 * so listeners run either inline or later on the UI thread. Reaching Completed raises Completed
 * and then fires a trigger back to Initial, so the flow can start again.
 */
using System;
using System.Collections.Concurrent;
using System.Text;
using Common.Tools;
using Monetization.Payments;
using Stateless;

namespace Monetization.Packs
{
    public class InfinitePackStateMachine : IInfinitePackStateMachine, IDotGraphExportable
    {
        /// <summary>
        /// Every event is raised through this executor; with an asynchronous one, handlers run
        /// after Fire has returned and the state has already moved on.
        /// </summary>
        private readonly IExecutor _executor;

        public enum State
        {
            Initial,
            Barrier,
            Offer,
            EnterKey,
            OpenPayPalUrl,
            OpenFastSpringUrl,
            EnterKeyTyping,
            SuccessDialog,
            EnterKeyAccept,
            EnterKeyInstalled,
            Completed
        }

        private readonly StateMachine<State, InfinitePackStateMachineTrigger> _stateMachine;

        #region Event handlers

        public event EventHandler<OfferAcceptedEventArgs> UrlFastspringOpening;
        public event EventHandler<OfferAcceptedEventArgs> UrlPayPalOpening;
        public event EventHandler OfferShow;
        public event EventHandler BarrierShow;
        public event EventHandler<KeyChangedEventArgs> EnterKeyTyping;
        public event EventHandler<KeyChangedEventArgs> EnterKeyAccept;
        public event EventHandler<KeyChangedEventArgs> EnterKeyInstalled;
        public event EventHandler EnterKeyShow;
        public event EventHandler SuccessDialog;
        public event Action Completed;

        #endregion

        /// <summary>
        /// Collects every trigger passed to Fire, newest on top. It is drained only when a
        /// transition is rejected, to list the trigger history in the error message.
        /// </summary>
        readonly ConcurrentStack<InfinitePackStateMachineTrigger> _triggersStack 
            = new ConcurrentStack<InfinitePackStateMachineTrigger>();

        /// <summary>
        /// CurrentState is set before the library object exists because the library reads the
        /// starting state through the accessor lambda. Passing a different initial state starts
        /// there without running that state's entry action.
        /// </summary>
        public InfinitePackStateMachine(IExecutor executor ,State initial = State.Initial)
        {
            _executor = executor;
            CurrentState = initial;

            _stateMachine = new StateMachine<State, InfinitePackStateMachineTrigger>(
                () => CurrentState,
                s => CurrentState = s);

            _stateMachine
                .Configure(State.Initial)
                .Permit(InfinitePackStateMachineTrigger.BarrierShow, State.Barrier)
                .Permit(InfinitePackStateMachineTrigger.OfferShow, State.Offer)
                .Permit(InfinitePackStateMachineTrigger.EnterKeyInstalledShow, State.EnterKeyInstalled);

            _stateMachine
                .Configure(State.Barrier)
                .Permit(InfinitePackStateMachineTrigger.CloseClicked, State.Completed)
                .Permit(InfinitePackStateMachineTrigger.OfferShow, State.Offer)
                .OnEntry(OnBarrierShow);

            _stateMachine
                .Configure(State.Offer)
                .Permit(InfinitePackStateMachineTrigger.OfferPayPalButtonClicked, State.OpenPayPalUrl)
                .Permit(InfinitePackStateMachineTrigger.OfferFastSpringButtonClicked, State.OpenFastSpringUrl)
                .Permit(InfinitePackStateMachineTrigger.OfferAlreadyHaveKeyClicked, State.EnterKey)
                .Permit(InfinitePackStateMachineTrigger.CloseClicked, State.Completed)
                .OnEntry(OnOfferShow)
                .OnEntryFrom(WrapTriggerWithParameters(InfinitePackStateMachineTrigger.OfferShow), (obj, transition) => { });

            // Both checkout states move on only when the caller fires UrlOpened. CloseClicked is
            // not permitted here, so firing it throws from Fire.
            _stateMachine
                .Configure(State.OpenPayPalUrl)
                .Permit(InfinitePackStateMachineTrigger.UrlOpened, State.EnterKey)
                .OnEntryFrom<object>(WrapTriggerWithParameters(InfinitePackStateMachineTrigger.OfferPayPalButtonClicked), OnUrlPayPalOpening);

            _stateMachine
                .Configure(State.OpenFastSpringUrl)
                .Permit(InfinitePackStateMachineTrigger.UrlOpened, State.EnterKey)
                .OnEntryFrom<object>(WrapTriggerWithParameters(InfinitePackStateMachineTrigger.OfferFastSpringButtonClicked), OnUrlFastspringOpening);

            _stateMachine
                .Configure(State.EnterKey)
                .Permit(InfinitePackStateMachineTrigger.EnterKeyKeyChanged, State.EnterKeyTyping)
                .Permit(InfinitePackStateMachineTrigger.EnterKeyGetKey, State.Offer)
                .Permit(InfinitePackStateMachineTrigger.CloseClicked, State.Completed)
                .OnEntry(OnEnterKeyShow);

            // Each further EnterKeyKeyChanged re-enters this state and re-runs the entry action.
            // Typing "A" and then "AB" therefore raises EnterKeyTyping twice, with "A" and then
            // "AB".
            _stateMachine
                .Configure(State.EnterKeyTyping)
                .Permit(InfinitePackStateMachineTrigger.EnterKeyAccept, State.EnterKeyAccept)
                .Permit(InfinitePackStateMachineTrigger.EnterKeyGetKey, State.Offer)
                .Permit(InfinitePackStateMachineTrigger.CloseClicked, State.Completed)
                .OnEntryFrom<object>(WrapTriggerWithParameters(InfinitePackStateMachineTrigger.EnterKeyKeyChanged), OnEnterKeyTyping)
                .PermitReentry(InfinitePackStateMachineTrigger.EnterKeyKeyChanged);

            // No key check happens here; the caller decides whether to fire SuccessDialogShow
            // after handling EnterKeyAccept.
            _stateMachine
                .Configure(State.EnterKeyAccept)
                .Permit(InfinitePackStateMachineTrigger.SuccessDialogShow, State.SuccessDialog)
                .Permit(InfinitePackStateMachineTrigger.CloseClicked, State.Completed)
                .OnEntryFrom<object>(WrapTriggerWithParameters(InfinitePackStateMachineTrigger.EnterKeyAccept), OnEnterKeyAccept);

            // Closing this state returns straight to Initial and skips Completed, so the Completed
            // event is not raised on this path.
            _stateMachine
                .Configure(State.EnterKeyInstalled)
                .Permit(InfinitePackStateMachineTrigger.CloseClicked, State.Initial)
                .OnEntryFrom<object>(WrapTriggerWithParameters(InfinitePackStateMachineTrigger.EnterKeyInstalledShow), OnEnterKeyInstalledShow);

            _stateMachine
                .Configure(State.SuccessDialog)
                .Permit(InfinitePackStateMachineTrigger.SuccessDialogOkClicked, State.Completed)
                .Permit(InfinitePackStateMachineTrigger.CloseClicked, State.Completed)
                .OnEntry(OnSuccessDialog);

            _stateMachine
                .Configure(State.Completed)
                .Permit(InfinitePackStateMachineTrigger.CompletedEventFired, State.Initial)
                .OnEntry(OnCompleted);
        }

        /// <summary>
        /// Completed is raised before CompletedEventFired moves the machine back to Initial, so its
        /// handlers still see CurrentState as Completed.
        /// </summary>
        private void OnCompleted()
        {
            _executor.Execute(() =>
            {
                Completed?.Invoke();
                Fire(InfinitePackStateMachineTrigger.CompletedEventFired);
            });
        }

        private void OnSuccessDialog()
        {
            _executor.Execute(() =>
            {
                SuccessDialog?.Invoke(this, EventArgs.Empty);
            });
        }

        public State CurrentState { get; private set; }

        /// <summary>
        /// The whole parameters array travels as the single object argument of the wrapped trigger,
        /// which is why parameterised entry actions cast it back to object[] and read element 0. A
        /// trigger the current state does not permit makes the library throw
        /// InvalidOperationException. That exception is rethrown with the trigger history, newest
        /// first, and the original as its inner exception.
        /// </summary>
        public void Fire(InfinitePackStateMachineTrigger trigger, params object[] parameters)
        {
            try
            {
                _triggersStack.Push(trigger);
                var parametrizedTrigger = WrapTriggerWithParameters(trigger);
                _stateMachine.Fire(parametrizedTrigger, (object)parameters);
            }
            catch(InvalidOperationException ex)
            {
                var builder = new StringBuilder();
                builder.AppendLine(ex.Message);
                builder.AppendLine("Triggers stack:");
                InfinitePackStateMachineTrigger poppedTrigger;
                // Popping empties the stack, so a later error lists only triggers fired after this
                // one.
                while (_triggersStack.TryPop(out poppedTrigger))
                {
                    builder.AppendLine(poppedTrigger.ToString());
                }
                throw new InvalidOperationException(builder.ToString(), ex);
            }
        }

        /// <summary>
        /// A new wrapper is created on every call; registrations made with OnEntryFrom still match
        /// it because they are keyed on the same underlying trigger.
        /// </summary>
        private StateMachine<State, InfinitePackStateMachineTrigger>.TriggerWithParameters<object> WrapTriggerWithParameters(
            InfinitePackStateMachineTrigger trigger)
        {
            return new StateMachine<State, InfinitePackStateMachineTrigger>.TriggerWithParameters<object>(trigger);
        }

        /// <summary>
        /// The offer is unpacked before the executor runs, so a missing or wrongly typed first
        /// argument throws during Fire rather than inside the deferred event.
        /// </summary>
        private void OnUrlFastspringOpening(object param)
        {
            var parameters = (object[]) param;
            var offer = (IOffer)parameters[0];
            _executor.Execute(() =>
            {
                UrlFastspringOpening?.Invoke(this, new OfferAcceptedEventArgs(offer));
            });
        }

        private void OnUrlPayPalOpening(object param)
        {
            var parameters = (object[])param;
            var offer = (IOffer)parameters[0];
            _executor.Execute(() =>
            {
                UrlPayPalOpening?.Invoke(this, new OfferAcceptedEventArgs(offer));
            });
        }

        private void OnOfferShow()
        {
            _executor.Execute(() =>
            {
                OfferShow?.Invoke(this, EventArgs.Empty);
            });
        }

        private void OnBarrierShow()
        {
            _executor.Execute(() =>
            {
                BarrierShow?.Invoke(this, EventArgs.Empty);
            });
        }

        private void OnEnterKeyShow()
        {
            _executor.Execute(() =>
            {
                EnterKeyShow?.Invoke(this, EventArgs.Empty);
            });
        }

        /// <summary>
        /// The key text is captured now and raised later with the event, so each typing event
        /// carries the value that was current when its trigger fired.
        /// </summary>
        private void OnEnterKeyTyping(object param)
        {
            var parameters = (object[]) param;
            var key = (string) parameters[0];
            _executor.Execute(() =>
            {
                EnterKeyTyping?.Invoke(this, new KeyChangedEventArgs(key));
            });
        }

        private void OnEnterKeyAccept(object param)
        {
            var parameters = (object[])param;
            var key = (string)parameters[0];
            _executor.Execute(() =>
            {
                EnterKeyAccept?.Invoke(this, new KeyChangedEventArgs(key));
            });
        }

        private void OnEnterKeyInstalledShow(object param)
        {
            var parameters = (object[])param;
            var key = (string)parameters[0];
            _executor.Execute(() =>
            {
                EnterKeyInstalled?.Invoke(this, new KeyChangedEventArgs(key));
            });
        }

        /// <summary>
        /// Exports the configured transitions as DOT graph text, which can be used to draw the
        /// dialog flow.
        /// </summary>
        public string ExportToDotGraph()
        {
            return Stateless.Graph.UmlDotGraph.Format(_stateMachine.GetInfo());
        }
    }

    /// <summary>
    /// Carries the offer chosen when a checkout state is entered.
    /// </summary>
    public class OfferAcceptedEventArgs: EventArgs
    {
        public OfferAcceptedEventArgs(IOffer offer)
        {
            Offer = offer;
        }

        public IOffer Offer { get;  }
    }

    /// <summary>
    /// Carries the key text for the typing, accept and installed events.
    /// </summary>
    public class KeyChangedEventArgs : EventArgs
    {
        public KeyChangedEventArgs(string key)
        {
            Key = key;
        }

        public string Key { get; }
    }
}

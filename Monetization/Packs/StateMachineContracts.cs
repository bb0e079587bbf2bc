/*
 * Contracts for the pack state machines. They cover the triggers an infinite-pack machine accepts,
 * along with its current state and Fire, and the export of a machine to DOT graph text. They also
 * cover a speed-pack placement machine with its current placement and handlers for three clicks.
 */
namespace Monetization.Packs
{
    public enum InfinitePackStateMachineTrigger
    {
        BarrierShow,
        OfferShow,
        EnterKeyInstalledShow,
        CloseClicked,
        OfferPayPalButtonClicked,
        OfferFastSpringButtonClicked,
        OfferAlreadyHaveKeyClicked,
        UrlOpened,
        EnterKeyKeyChanged,
        EnterKeyGetKey,
        EnterKeyAccept,
        SuccessDialogShow,
        SuccessDialogOkClicked,
        CompletedEventFired
    }

    public interface IInfinitePackStateMachine
    {
        InfinitePackStateMachine.State CurrentState { get; }
        /// <summary>
        /// The params array lets a trigger be fired with any number of extra arguments, or none.
        /// </summary>
        void Fire(InfinitePackStateMachineTrigger trigger, params object[] parameters);
    }

    public interface IDotGraphExportable
    {
        string ExportToDotGraph();
    }

    public interface ISpeedPackOfferPlacementStateMachine
    {
        SpeedPackOfferPlacementStateMachine.Placement CurrentPlacement { get; }
        void HandleHelpMenuButtonClicked();
        void HandleButtonOnConversionWindowClicked();
        void HandleButtonOnTrayOfferClicked();
    }
}

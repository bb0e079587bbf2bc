/*
 * Records where a speed pack offer was opened from and turns that placement into a short analytics
 * label. Each Handle method overwrites CurrentPlacement, so only the most recent click is kept.
 * There are no transition rules, and any placement may follow any other, including itself.
 */
using System;
using Common.Experiments;
using Common.Experiments.Tools;

namespace Monetization.Packs
{
    public static class StateExtensions
    {
        /// <summary>
        /// Initial, and any value outside the three click placements, maps to an empty string, so
        /// no label is produced before a click has been handled.
        /// </summary>
        public static string ToAnalyticsString(this SpeedPackOfferPlacementStateMachine.Placement placement)
        {
            switch (placement)
            {
                case SpeedPackOfferPlacementStateMachine.Placement.MenuButtonClicked:
                    return "menu";
                case SpeedPackOfferPlacementStateMachine.Placement.ButtonOnConversionWindowClicked:
                    return "conversion_window";
                case SpeedPackOfferPlacementStateMachine.Placement.ButtonOnTrayOfferClicked:
                    return "tray_offer";
                default:
                    return String.Empty;
            }
        }
    }

    public class SpeedPackOfferPlacementStateMachine: ISpeedPackOfferPlacementStateMachine
    {
        public enum Placement
        {
            Initial,
            MenuButtonClicked,
            ButtonOnConversionWindowClicked,
            ButtonOnTrayOfferClicked
        }

        private readonly IExtendablePaymentParametersBuilder _parametersBuilder;
        private const string OneClickPurchaseSourceKey = "fvc_speedpack_oneclick_from";

        /// <summary>
        /// Starts as Initial, the enum's default value, because the constructor never assigns it;
        /// it changes only through the three Handle methods.
        /// </summary>
        public Placement CurrentPlacement { get; private set; }

        public SpeedPackOfferPlacementStateMachine(IExtendablePaymentParametersBuilder parametersBuilder)
        {
            _parametersBuilder = parametersBuilder;
        }

        public void HandleHelpMenuButtonClicked()
        {
            CurrentPlacement = Placement.MenuButtonClicked;
            SetAdditionalPaymentParameter();
        }

        public void HandleButtonOnConversionWindowClicked()
        {
            CurrentPlacement = Placement.ButtonOnConversionWindowClicked;
            SetAdditionalPaymentParameter();
        }

        public void HandleButtonOnTrayOfferClicked()
        {
            CurrentPlacement = Placement.ButtonOnTrayOfferClicked;
            SetAdditionalPaymentParameter();
        }

        private void SetAdditionalPaymentParameter()
        {
            _parametersBuilder.SetAdditionalParameter(OneClickPurchaseSourceKey, CurrentPlacement.ToAnalyticsString());
        }
    }
}

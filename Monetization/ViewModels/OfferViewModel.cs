/*
 * Backs the offer panel of the purchase window. It takes offers that each have a different type,
 * picks a price layout from how many there are, and loads feature lists and texts from the
 * providers for binding. Choosing an offer type updates the description text and the selected
 * offer, and showing the panel always reselects the Message offer. The pay commands mark the panel
 * busy and pass the selected offer out through events, and hiding the panel clears the busy flag.
 * Two split tests add extra feature lists and suppress the busy state.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using Dravoto.CustomControls.Commands;
using Monetization.Payments;
using Monetization.Services.TextProviders.PackFeatures;
using Monetization.Services.TextProviders.PackForms;
using SplitTesting;
using SplitTesting.Tests;

namespace Monetization.ViewModels
{
    public class OfferViewModel : ViewModelBase, IOfferViewModel
    {
        private List<PackFeature> _packFeatures;

        private List<PackFeature> _businessPackFeatures;
        private List<PackFeature> _shortListPackFeatures;
        private List<PackFeature> _nonCommercialPackFeatures;
        private bool _isVisible;
        private bool _isBusy;

        private readonly IPackFormsTextProvider _formsTextProvider;
        private readonly OfferwallTunnel _offerwallTunnel;

        /// <summary>
        /// Defaults to two buttons. The constructor may switch it to one, and it cannot change
        /// after construction.
        /// </summary>
        public Monetization.Model.PaymentButtonCountsVariants PaymentButtonCountsVariant { get; } =
            Monetization.Model.PaymentButtonCountsVariants.TwoButtons;

        public event Action<IOffer> OnPayPalButtonClicked;
        public event Action<IOffer> OnPayWithCardButtonClicked;
        public event Action<IOffer> OnPayWithCardFromPriceLabelClicked;
        /// <summary>
        /// Carries no offer, and unlike the pay events it is raised without setting IsBusy.
        /// </summary>
        public event Action OnAlreadyHaveKeyButtonClicked;

        /// <summary>
        /// The offers must be non-null, have distinct types and include a Message offer, because
        /// setting IsVisible at the end selects that offer with First and throws otherwise.
        /// </summary>
        public OfferViewModel(IEnumerable<IOffer> offers, IPackFormsTextProvider formsTextProvider,
            IOfferFeatureProvider offerFeatureProvider, OfferwallTunnel offerwallTunnel)
        {
            _formsTextProvider = formsTextProvider;
            _offerwallTunnel = offerwallTunnel;
            if (offers == null)
                throw new ArgumentNullException(nameof(offers));
            // Enumerates the sequence once, so the checks below and Offers all see the same items
            // without enumerating a lazy source again.
            var offersArray = offers as IOffer[] ?? offers.ToArray();
            // Offers are later looked up by type, so duplicates are rejected. For example, three
            // offers typed Message, Message and BusinessMessage give 3 items but 2 distinct types,
            // and this throws.
            if (offersArray.Length != offersArray.Select(o => o.Type).Distinct().Count())
                throw new ArgumentException("Offers should have distinct types");
            // Only a count of exactly 3 or 4 gets its own layout. Every other count, such as 0, 1
            // or 5, falls back to the two-price layout.
            switch (offersArray.Length)
            {
                case 3:
                    OfferPricesViewType = OfferPricesViewType.ThreePrices;
                    break;
                case 4:
                    OfferPricesViewType = OfferPricesViewType.FourPrices;
                    break;
                default:
                    OfferPricesViewType = OfferPricesViewType.TwoPrices;
                    break;
            }

            DescriptionLabelText = formsTextProvider.PurchaseBodyDescriptionText;
            AdditionalDescriptionLabelText = formsTextProvider.PurchaseBodyAdditionalDescriptionText;
            Offers = offersArray;
            // Sets a first selection, or null when no Message offer exists. The IsVisible
            // assignment at the end selects it again through SelectedOfferType.
            SelectedOffer = Offers.FirstOrDefault(o => o.Type == OfferType.Unlimited);
            PayPalButtonText = formsTextProvider.PayPalButtonText;
            PayWithCardButtonText = formsTextProvider.PayWithCardButtonText;
            // The main list always holds the NonCommercialMessage features, whichever offer is
            // selected later.
            PackFeatures = offerFeatureProvider.Provide(OfferType.Unlimited, _offerwallTunnel);
            ExtraFeaturesTitleLabelText = formsTextProvider.ExtraFeaturesTitle;
            // The three extra lists are filled only when this split test reports its Enabled
            // group; otherwise they stay null.
            if ((bool)SplitTests.Get<BusinessOffer299SplitTest>().AddedAndRolledWith(BusinessOffer299SplitTest.Groups.Enabled))
            {
                BusinessPackFeatures = offerFeatureProvider.Provide(OfferType.Business, _offerwallTunnel);
                NonCommercialPackFeatures = offerFeatureProvider.Provide(OfferType.Unlimited, _offerwallTunnel);
                ShortListPackFeatures = offerFeatureProvider.Provide(OfferType.Unlimited, _offerwallTunnel);
            }
            TitleLabelText = formsTextProvider.PurchaseBodyTopText;
            // Only the first offer's pack is checked. With no offers the pack is null and the
            // two-button variant stays.
            if (IsNeedToShowSingleBuyButton(Offers.FirstOrDefault()?.Pack))
            {
                PaymentButtonCountsVariant = Model.PaymentButtonCountsVariants.OneButton;
            }
            IsFSExperimentEnabled = true;
            // Goes through the setter, so construction ends with the Message offer selected, its
            // description text set and change notifications raised.
            IsVisible = true;
        }


        public ICommand PayPalCommand => new DelegateCommand(PayPalCommandExecute);
        public ICommand PayWithCardCommand => new DelegateCommand(PayWithCardCommandExecute);
        public ICommand PayWithCardFromPriceCommand => new DelegateCommand(PayWithCardFromPriceCommandExecute);
        public ICommand AlreadyHaveKeyCommand => new DelegateCommand(AlreadyHaveKeyCommandExecute);

        public OfferPricesViewType OfferPricesViewType { get; }
        public bool IsFSExperimentEnabled { get; }
        public string TitleLabelText { get; }

        public string TimerElapsedLabel { get; set; }
        public string DescriptionLabelText { get; private set; }
        public string AdditionalDescriptionLabelText { get; private set; }
        public string ExtraFeaturesTitleLabelText { get; }
        public string PayPalButtonText { get; }
        public string PayWithCardButtonText { get; }
        public IEnumerable<IOffer> Offers { get; }

        public Payments.IOffer SelectedOffer { get; private set; }

        /// <summary>
        /// Writing this updates the description text first and then the selected offer. The getter
        /// reads SelectedOffer, so an offer must already be selected.
        /// </summary>
        public OfferType SelectedOfferType
        {
            get { return SelectedOffer.Type; }
            set
            {
                UpdateDescriptionTexts(value);
                SelectOffer(value);
            }
        }

        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                _isVisible = value;

                // Showing the panel always resets the selection to the Message offer, so a choice
                // made before it was hidden is not kept.
                if (_isVisible)
                {
                    SelectedOfferType = OfferType.Unlimited;
                }

                // Hiding clears the busy flag, so a payment started before the panel closed does
                // not leave it busy when it is shown again.
                if (!_isVisible)
                {
                    IsBusy = false;
                }

                OnPropertyChanged(nameof(IsVisible));
                // OfferPricesViewType never changes after construction. Raising it here makes
                // bindings read it again when the panel appears.
                OnPropertyChanged(nameof(OfferPricesViewType));
            }
        }

        public bool IsBusy
        {
            get
            {
                // While this split test reports Enabled, the getter always returns false, so the
                // panel never shows as busy. The setter still stores _isBusy and raises the
                // notification.
                if ((bool)SplitTests.Get<StayOpenThreePriceOfferSplitTest>()
                    .AddedAndRolledWith(StayOpenThreePriceOfferSplitTest.Groups.Enabled))
                {
                    return false;
                }
                return _isBusy;
            }
            set
            {
                _isBusy = value;
                OnPropertyChanged(nameof(IsBusy));
            }
        }

        public bool IsPackFeaturesVisible
        {
            get
            {
                // True when PackFeatures holds at least one item, false when it is null or empty.
                // The extra lists do not affect it.
                return PackFeatures != null && PackFeatures.Count > 0;
            }
        }

        public List<PackFeature> PackFeatures
        {
            get { return _packFeatures; }
            set
            {
                _packFeatures = value;
                OnPropertyChanged(nameof(PackFeatures));
                OnPropertyChanged(nameof(IsPackFeaturesVisible));
            }
        }

        [ShouldBeRemovedWithExperiment(typeof(BusinessOffer299SplitTest))]
        public List<PackFeature> BusinessPackFeatures
        {
            get { return _businessPackFeatures; }
            set
            {
                _businessPackFeatures = value;
                OnPropertyChanged(nameof(BusinessPackFeatures));
                OnPropertyChanged(nameof(IsPackFeaturesVisible));
            }
        }

        [ShouldBeRemovedWithExperiment(typeof(BusinessOffer299SplitTest))]
        public List<PackFeature> NonCommercialPackFeatures
        {
            get { return _nonCommercialPackFeatures; }
            set
            {
                _nonCommercialPackFeatures = value;
                OnPropertyChanged(nameof(NonCommercialPackFeatures));
                OnPropertyChanged(nameof(IsPackFeaturesVisible));
            }
        }

        [ShouldBeRemovedWithExperiment(typeof(BusinessOffer299SplitTest))]
        public List<PackFeature> ShortListPackFeatures
        {
            get { return _shortListPackFeatures; }
            set
            {
                _shortListPackFeatures = value;
                OnPropertyChanged(nameof(ShortListPackFeatures));
                OnPropertyChanged(nameof(IsPackFeaturesVisible));
            }
        }

        /// <summary>
        /// IsBusy is set before the event is raised, so handlers already see the panel busy. The
        /// panel becomes busy even when no handler is attached.
        /// </summary>
        private void PayPalCommandExecute()
        {
            IsBusy = true;
            OnPayPalButtonClicked?.Invoke(SelectedOffer);
        }

        private void PayWithCardFromPriceCommandExecute()
        {
            IsBusy = true;
            OnPayWithCardFromPriceLabelClicked?.Invoke(SelectedOffer);
        }

        private void PayWithCardCommandExecute()
        {
            IsBusy = true;
            OnPayWithCardButtonClicked?.Invoke(SelectedOffer);
        }

        private void AlreadyHaveKeyCommandExecute()
        {
            OnAlreadyHaveKeyButtonClicked?.Invoke();
        }

        /// <summary>
        /// First throws InvalidOperationException when no offer has the requested type.
        /// SelectedOfferType is raised before SelectedOffer.
        /// </summary>
        private void SelectOffer(OfferType offerType)
        {
            Debug.Assert(Offers != null);
            SelectedOffer = Offers.First(o => o.Type == offerType);
            OnPropertyChanged(nameof(SelectedOfferType));
            OnPropertyChanged(nameof(SelectedOffer));
        }

        /// <summary>
        /// Only a null pack or MessageDiscountDtp gives false. Every listed Message pack and every
        /// unlisted type gives true, so MessageSale30 selects the one-button variant.
        /// </summary>
        private static bool IsNeedToShowSingleBuyButton(PackType? packType)
        {
            if (packType == null)
            {
                return false;
            }
            switch (packType)
            {
                case PackType.Message:
                case PackType.MessageTest:
                case PackType.MessageWelcome:
                case PackType.MessageSale10:
                case PackType.MessageSale20:
                case PackType.MessageSale30:
                case PackType.MessageSale40:
                case PackType.MessageSale50:
                case PackType.Message3Months:
                    return true;
                case PackType.MessageDiscountDtp:
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Only DescriptionLabelText changes; AdditionalDescriptionLabelText keeps its constructor
        /// value. Unlisted types such as NonCommercialMessage fall back to the general purchase
        /// description that the constructor set.
        /// </summary>
        private void UpdateDescriptionTexts(OfferType type)
        {
            switch (type)
            {
                case OfferType.Business:
                    DescriptionLabelText = _formsTextProvider.BusinessPackSubheader;
                    break;
                case OfferType.Unlimited:
                    DescriptionLabelText = _formsTextProvider.DescriptionTextForUnlimitedOffer;
                    break;
                case OfferType.SubscriptionWeek:
                    DescriptionLabelText = _formsTextProvider.DescriptionTextForWeekSubscriptionOffer;
                    break;
                case OfferType.SubscriptionMonth:
                    DescriptionLabelText = _formsTextProvider.DescriptionTextForMonthSubscriptionOffer;
                    break;
                default:
                    DescriptionLabelText = _formsTextProvider.PurchaseBodyDescriptionText;
                    break;
            }
            OnPropertyChanged(nameof(DescriptionLabelText));
        }
    }
}

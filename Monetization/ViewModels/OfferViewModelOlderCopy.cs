/*
 * Backs the offer panel. The constructor checks that the offers have distinct types, picks the
 * price layout from how many there are, loads the texts and selects the Unlimited offer. Choosing
 * an offer type swaps the description text and the selected offer together, and showing the panel
 * resets the choice to Unlimited. The payment commands mark the panel busy and pass the selected
 * offer out through events for the host to handle, and hiding the panel clears busy. Two split
 * tests decide whether the extra feature lists are loaded and whether IsBusy can ever read true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Dravoto.CustomControls.Commands;
using Monetization.Model;
using Monetization.Payments;
using Monetization.Services.TextProviders.PackFeatures;
using Monetization.Services.TextProviders.PackForms;
using SplitTesting;
using SplitTesting.Tests;

namespace Monetization.ViewModels
{
    public class OfferViewModel : ViewModelBase, IOfferViewModel
    {
        public event Action<IOffer> OnPayPalButtonClicked;
        public event Action<IOffer> OnPayWithCardButtonClicked;
        public event Action<IOffer> OnPayWithCardFromPriceLabelClicked;
        public event Action OnAlreadyHaveKeyButtonClicked;

        private List<PackFeature> _packFeatures;
        private List<PackFeature> _businessPackFeatures;
        private List<PackFeature> _shortListPackFeatures;
        private List<PackFeature> _nonCommercialpackFeatures;

        /// <summary>
        /// Defaults to two buttons; only the constructor can switch it to one, and it never changes
        /// after that.
        /// </summary>
        public PaymentButtonCountsVariants PaymentButtonCountsVariant { get; } = PaymentButtonCountsVariants.TwoButtons;

        public OfferViewModel(IEnumerable<IOffer> offers, IPackFormsTextProvider formsTextProvider, IPackFeaturesTextProvider featuresTextProvider, MegaPackPurchaseFormSource? purchaseFormSource)
        {
            _formsTextProvider = formsTextProvider;
            _purchaseFormSource = purchaseFormSource;
            if (offers == null) throw new ArgumentNullException(nameof(offers));
            // Reads the sequence once so the checks below don't enumerate it again; an array
            // passed in is used as it is.
            var transformedOffers = offers as IOffer[] ?? offers.ToArray();
            // Duplicate types are rejected: for two Unlimited offers the length is 2 but the
            // distinct count is 1, so this throws, which keeps the match in SelectOffer unique.
            if (transformedOffers.Length != transformedOffers.Select(o => o.Type).Distinct().Count())
                throw new ArgumentException("Offers should have distinct types");
            switch (transformedOffers.Length)
            {
                // Any count other than 3 or 4, including 0, 1 or 5, falls back to the two-price
                // layout.
                default:
                    OfferPricesViewType = OfferPricesViewType.TwoPrices;
                    break;
                case 3:
                    OfferPricesViewType = OfferPricesViewType.ThreePrices;
                    break;
                case 4:
                    OfferPricesViewType = OfferPricesViewType.FourPrices;
                    break;
            }
            // This text is replaced when IsVisible is set at the end, because that selects
            // Unlimited and loads the Unlimited description.
            DescriptionLabelText = formsTextProvider.PurchaseBodyDescriptionText;
            AdditionalDescriptionLabelText = formsTextProvider.PurchaseBodyAdditionalDescriptionText;
            Offers = transformedOffers;
            // This is null when no Unlimited offer exists, but the IsVisible assignment below then
            // calls SelectOffer, whose First throws InvalidOperationException, so construction
            // needs an Unlimited offer.
            SelectedOffer = Offers.FirstOrDefault(o => o.Type == OfferType.Unlimited);
            PayPalButtonText = formsTextProvider.PayPalButtonText;
            PayWithCardButtonText = formsTextProvider.PayWithCardButtonText;
            ExtraFeaturesTitleLabelText = featuresTextProvider.ExtraFeaturesTitle;
            PackFeatures = featuresTextProvider.PackFeatures;
            // The three extra lists stay null unless the business-offer split test is rolled into
            // its Enabled group.
            if (SplitTests.Get<BusinessOfferSplitTest>().AddedAndRolledWith(BusinessOfferSplitTest.Groups.Enabled))
            {
                BusinessPackFeatures = featuresTextProvider.GetBusinessFeatures();
                NonCommercialPackFeatures = featuresTextProvider.GetFullStandartFeatures();
                ShortListPackFeatures = featuresTextProvider.GetShortListFeatures();
            }
            TitleLabelText = formsTextProvider.PurchaseBodyTopText;
            // Only the first offer's pack decides the button count; with no offers the pack is
            // null and two buttons remain.
            if (IsNeedToShowSingleBuyButton(Offers.FirstOrDefault()?.Pack)) PaymentButtonCountsVariant = PaymentButtonCountsVariants.OneButton; 

            IsFSExperimentEnabled = true;

            // Must come last, because the setter reads _formsTextProvider and Offers and then sets
            // the Unlimited selection and its description.
            IsVisible = true;
        }

        /// <summary>
        /// Each read wraps the handler in a new DelegateCommand.
        /// </summary>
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

        public IOffer SelectedOffer { get; private set; }

        public OfferType SelectedOfferType
        {
            get { return SelectedOffer.Type; }
            set
            {
                // The description is updated before the offer, so both notifications go out for
                // the same choice; a type with no matching offer throws in SelectOffer after the
                // description has already changed.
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
                // Each time the panel is shown the choice resets to Unlimited, discarding any
                // earlier selection.
                if (_isVisible)
                {
                    SelectedOfferType = OfferType.Unlimited;
                }
                // Hiding clears busy, so a payment started before the panel was hidden doesn't
                // leave it busy when it is shown again.
                if (!_isVisible)
                {
                    IsBusy = false;
                }
                OnPropertyChanged(nameof(IsVisible));
                // OfferPricesViewType never changes after construction; this notification only
                // makes bindings read it again when visibility changes.
                OnPropertyChanged(nameof(OfferPricesViewType));
            }
        }

        public bool IsBusy
        {
            get
            {
                // While the stay-open split test is in its Enabled group this reads false whatever
                // was stored; the setter still stores the value and raises the notification.
                if(SplitTests.Get<StayOpenThreePriceOfferSplitTest>().AddedAndRolledWith(StayOpenThreePriceOfferSplitTest.Groups.Enabled))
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

        /// <summary>
        /// Depends only on PackFeatures, so when the business lists' setters raise it, bindings
        /// simply re-read the same result.
        /// </summary>
        public bool IsPackFeaturesVisible => PackFeatures != null && PackFeatures.Count > 0;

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

        [ShouldBeRemovedWithExperiment(typeof(BusinessOfferSplitTest))]
        public List<PackFeature> BusinessPackFeatures {
            get
            {
                return _businessPackFeatures;
            }
            set
            {
                _businessPackFeatures = value;
                OnPropertyChanged(nameof(BusinessPackFeatures));
                OnPropertyChanged(nameof(IsPackFeaturesVisible));
            }
        }

        [ShouldBeRemovedWithExperiment(typeof(BusinessOfferSplitTest))]
        public List<PackFeature> NonCommercialPackFeatures
        {
            get { return _nonCommercialpackFeatures; }
            set
            {
                _nonCommercialpackFeatures = value;
                OnPropertyChanged(nameof(NonCommercialPackFeatures));
                OnPropertyChanged(nameof(IsPackFeaturesVisible));
            }
        }

        [ShouldBeRemovedWithExperiment(typeof(BusinessOfferSplitTest))]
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
        /// Busy is set before the event, so a handler already sees the panel busy; the current
        /// SelectedOffer is the argument, and with no subscriber only the busy flag changes.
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

        /// <summary>
        /// Unlike the payment commands, this leaves IsBusy unchanged.
        /// </summary>
        private void AlreadyHaveKeyCommandExecute()
        {
            OnAlreadyHaveKeyButtonClicked?.Invoke();
        }

        private void SelectOffer(OfferType offerType)
        {
            // First throws InvalidOperationException when no offer has the type; the constructor's
            // distinct-type check makes any match unique.
            SelectedOffer = Offers.First(o => o.Type == offerType);
            OnPropertyChanged(nameof(SelectedOfferType));
            OnPropertyChanged(nameof(SelectedOffer));
        }

        private static bool IsNeedToShowSingleBuyButton(PackType? packType)
        {
            // A null pack, from an empty offer list or an offer without a pack, keeps two buttons.
            if (packType == null) return false;
            switch (packType)
            {
                case PackType.AlwaysCombo:
                case PackType.Filming:
                case PackType.Gaming:
                case PackType.Health:
                case PackType.Instructional:
                case PackType.Kids:
                case PackType.Music:
                case PackType.Tech:
                case PackType.Vacation:
                    return true;
                case PackType.Business:
                    return false;
            }
            // Any pack type not listed above also gets one button, so only Business and null give
            // two.
            return true;
        }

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
                case OfferType.WeekSubscription:
                    DescriptionLabelText = _formsTextProvider.DescriptionTextForWeekSubscriptionOffer;
                    break;
                case OfferType.MonthSubscription:
                    DescriptionLabelText = _formsTextProvider.DescriptionTextForMonthSubscriptionOffer;
                    break;
                // Types without their own text fall back to the general description that the
                // constructor loads first.
                default:
                    DescriptionLabelText = _formsTextProvider.PurchaseBodyDescriptionText;
                    break;
            }
            OnPropertyChanged(nameof(DescriptionLabelText));
        }

        private bool _isVisible;
        private bool _isBusy;
        private readonly IPackFormsTextProvider _formsTextProvider;
        private readonly MegaPackPurchaseFormSource? _purchaseFormSource;
    }
}

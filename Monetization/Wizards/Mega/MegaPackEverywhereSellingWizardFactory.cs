/*
 * Assembles a ready-to-run selling wizard for the MegaPackEverywhere pack on each CreateInstance
 * call. The factory keeps long-lived services it receives through its constructor. For each call
 * it builds the short-lived pieces: text providers tied to the offerwall tunnel map, an offer
 * design chosen by a split test, the regular offers, and a discounted Giraffe fallback offer
 * priced from the same subscription price provider. These pieces feed a view-model factory and a
 * UI service. Those are then handed, with every stored service and a fresh state machine, to
 * MegaPackEverywhereSellingWizard. The purchase form source is written into the tunnel map first
 * and is also passed explicitly to the view-model factory and the wizard.
 */
using System.Collections.Generic;

using Common.Experiments.Tools;
using Common.Features;
using Common.DravotoDialogs;
using Common.DravotoDialogs.StandardDialogs;
using Common.Interfaces;
using Common.Models;
using Common.Services;
using Common.Tools;
using Common.Tools.License;

using Analytics;

using Monetization.Packs;
using Monetization.Packs.Mega;
using Monetization.Payments;
using Monetization.Payments.PriceProvidersInterfaces;
using Monetization.Resources;
using Monetization.Services;
using Monetization.Services.AnalyticsSenders;
using Monetization.Services.DesignProviders;
using Monetization.Services.InApp;
using Monetization.Services.KeyAutoActivation;
using Monetization.Services.ReactivateKey;
using Monetization.Services.TextProviders;
using Monetization.Services.TextProviders.PackFeatures;
using Monetization.Services.TextProviders.PackForms;
using Monetization.Services.WebOffer;

using SplitTesting;
using SplitTesting.Tests;
using Common;

namespace Monetization.Wizards.Mega
{
    /// <summary>
    /// One instance can create many wizards, and all of them share the services held in its fields.
    /// </summary>
    public class MegaPackEverywhereSellingWizardFactory : IMegaPackSellingWizardFactory
    {
        /// <summary>
        /// Services are injected once and reused by every wizard this factory creates; all are
        /// readonly, so none is replaced after construction.
        /// </summary>
        private readonly IPack _megaPack;
        private readonly INavigator _navigator;
        private readonly ISubscriptionPricesProvider _subscriptionPricesProvider;
        private readonly IOfferCurrencyProvider _offerCurrencyProvider;
        private readonly IKeyValidationTextProvider _keyValidationTextProvider;
        private readonly ILicenseChecker _megaPackLicenseChecker;
        private readonly INotifyDialogShower _dialogShower;
        private readonly IExecutor _asyncExecutor;
        private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
        private readonly IAnalytics _analytics;
        /// <summary>
        /// The five payment systems share one type and are kept in separate fields, so the wizard
        /// receives each in its own argument position. Swapping two of them would still compile but
        /// would route payments to the wrong system.
        /// </summary>
        private readonly IPaymentSystem _payPalPaymentSystem;
        private readonly IPaymentSystem _fastSpringPaymentSystem;
        private readonly IPaymentSystem _inAppFastSpringPaymentSystem;
        private readonly IPaymentSystem _paddlePaymentSystem;
        private readonly IPaymentSystem _inAppPaddlePaymentSystem;
        private readonly ICompatibilityChecker _inAppCompatibilityChecker;
        private readonly IReactivateKeyService _reactivateKeyService;
        private readonly IBusinessFeature _giraffeDisplayCondition;
        private readonly IPackOffersFactory _packOffersFactory;
        private readonly IOfferAnalyticsSender _offerAnalyticsSender;
        private readonly IExtendablePaymentParametersBuilder _paymentsParametersBuilder;
        private readonly IDiscountOfferAnalyticsSender _discountOfferAnalyticsSender;
        private readonly IInAppSuccessfulPaymentDetector _inAppSuccessfulPaymentDetector;
        private readonly IAutoActivationService _autoActivationService;
        private readonly ApplicationSettings _applicationSettings;
        private readonly IPaymentSessionIdProvider _paymentSessionIdProvider;
        private readonly INotifier _succeededPurchaseObserver;
        /// <summary>
        /// The same map instance is set with the form source in CreateInstance, then given to the
        /// text providers factory and to the wizard.
        /// </summary>
        private readonly IOfferwallTunnelMap _offerwallTunnelMap;
        private readonly IFileCountSurveyDetector _fileCountSurveyDetector;
        private readonly IWebOfferService _webOfferService;

        /// <summary>
        /// Only stores its arguments; no work happens until CreateInstance. Several parameters
        /// share the IPaymentSystem type, so callers must pass them in the listed order.
        /// </summary>
        public MegaPackEverywhereSellingWizardFactory(
            IPack megaPack,
            INavigator navigator,
            ISubscriptionPricesProvider subscriptionPricesProvider,
            IOfferCurrencyProvider offerCurrencyProvider,
            IKeyValidationTextProvider keyValidationTextProvider,
            ILicenseChecker megaPackLicenseChecker,
            INotifyDialogShower dialogShower,
            IExecutor asyncExecutor,
            IKeyActivationStatisticsSender keyActivationStatisticsSender,
            IAnalytics analytics,
            IPaymentSystem payPalPaymentSystem,
            IPaymentSystem fastSpringPaymentSystem,
            IPaymentSystem inAppFastSpringPaymentSystem,
            IPaymentSystem paddlePaymentSystem,
            IPaymentSystem inAppPaddlePaymentSystem,
            ICompatibilityChecker inAppCompatibilityChecker,
            IReactivateKeyService reactivateKeyService,
            IBusinessFeature giraffeDisplayCondition,
            IPackOffersFactory packOffersFactory,
            IOfferAnalyticsSender offerAnalyticsSender,
            IExtendablePaymentParametersBuilder paymentsParametersBuilder,
            IDiscountOfferAnalyticsSender discountOfferAnalyticsSender, 
            IInAppSuccessfulPaymentDetector inAppSuccessfulPaymentDetector,
            IAutoActivationService autoActivationService,
            ApplicationSettings applicationSettings,
            IPaymentSessionIdProvider paymentSessionIdProvider,
            INotifier succeededPurchaseObserver,
            IOfferwallTunnelMap offerwallTunnelMap,
            IFileCountSurveyDetector fileCountSurveyDetector,
            IWebOfferService webOfferService)
        {
            _megaPack = megaPack;
            _navigator = navigator;
            _subscriptionPricesProvider = subscriptionPricesProvider;
            _offerCurrencyProvider = offerCurrencyProvider;
            _keyValidationTextProvider = keyValidationTextProvider;
            _megaPackLicenseChecker = megaPackLicenseChecker;
            _dialogShower = dialogShower;
            _asyncExecutor = asyncExecutor;
            _keyActivationStatisticsSender = keyActivationStatisticsSender;
            _analytics = analytics;
            _payPalPaymentSystem = payPalPaymentSystem;
            _fastSpringPaymentSystem = fastSpringPaymentSystem;
            _inAppFastSpringPaymentSystem = inAppFastSpringPaymentSystem;
            _paddlePaymentSystem = paddlePaymentSystem;
            _inAppPaddlePaymentSystem = inAppPaddlePaymentSystem;
            _inAppCompatibilityChecker = inAppCompatibilityChecker;
            _reactivateKeyService = reactivateKeyService;
            _giraffeDisplayCondition = giraffeDisplayCondition;
            _packOffersFactory = packOffersFactory;
            _offerAnalyticsSender = offerAnalyticsSender;
            _paymentsParametersBuilder = paymentsParametersBuilder;
            _discountOfferAnalyticsSender = discountOfferAnalyticsSender;
            _inAppSuccessfulPaymentDetector = inAppSuccessfulPaymentDetector;
            _autoActivationService = autoActivationService;
            _applicationSettings = applicationSettings;
            _paymentSessionIdProvider = paymentSessionIdProvider;
            _succeededPurchaseObserver = succeededPurchaseObserver;
            _offerwallTunnelMap = offerwallTunnelMap;
            _fileCountSurveyDetector = fileCountSurveyDetector;
            _webOfferService = webOfferService;
        }

        public IMegaPackSellingWizard CreateInstance(MegaPackPurchaseFormSource purchaseFormSource)
        {
            // Set before anything else so the text providers factory created next, and the wizard
            // built at the end, receive a map already given this call's source. Because the
            // factory keeps one map, each call sets the source again on that same instance.
            _offerwallTunnelMap.SetSource(purchaseFormSource);

            var factory = new MegaPackEverywhereTextProvidersFactory(_offerwallTunnelMap, _fileCountSurveyDetector);
            IPackFormsTextProvider formTextProvider = factory.CreatePackFormsTextProvider();
            IPackFeaturesTextProvider featuresTextProvider = factory.CreatePackFeaturesTextProvider();

            // Chosen afresh on every call, so each wizard reflects the split test result at the
            // moment it is created.
            IOfferDesignProvider offerDesignProvider = GetDesignProviderBySource();

            Currency currency = _offerCurrencyProvider.GetCurrency();
            IEnumerable<IOffer> offers = _packOffersFactory.GetMegaPackEverywhereOffers(_subscriptionPricesProvider);
            // The price provider must also implement IDiscountPriceProvider. Otherwise this
            // explicit cast throws InvalidCastException and no wizard is created.
            IDiscountPriceProvider discountPriceProvider = (IDiscountPriceProvider) _subscriptionPricesProvider;
            Products oldQuarterProduct = GetMegaPackSale();
            // The fallback offer uses the discount price and the currency read above, is typed
            // Giraffe, and is tied to the product returned by GetMegaPackSale.
            Offer oldOffer = new Offer(discountPriceProvider.GetDiscountPrice(), oldQuarterProduct,
                PackType.MegaPackEverywhere, OfferType.Giraffe, currency);

            // Discount and discount price come from the same provider as the fallback offer, so
            // the figures shown match that offer's price. The currency is reduced to its sign for
            // display.
            var giraffeText = new GiraffeOfferTextProvider(Monetization.Resources.Monetization.CarambaForMegaPackEverywhere,
                discountPriceProvider.GetDiscount(), discountPriceProvider.GetDiscountPrice(), currency.ToCurrencySign());
            // Pairs the fallback offer with its own texts and the general form texts.
            var offerViewModelFactory = new DiscountOfferViewModelFactory(oldOffer, giraffeText, formTextProvider);
            // Combines texts, design, the fallback view-model factory, the regular offers,
            // analytics and the source into the factory the UI service uses to build pack views.
            var offerViewModelsFactory = new PackViewModelsFactory(_keyValidationTextProvider,
                formTextProvider, featuresTextProvider, offerDesignProvider, offerViewModelFactory, offers, _analytics, purchaseFormSource);

            var uiService = new PackSaleUiService(offerViewModelsFactory, _navigator, _dialogShower);
            // A new state machine starting at Initial is created per call, so wizards never share
            // selling progress. Everything else passed in is the factory's stored services plus
            // this call's source and UI service.
            return new MegaPackEverywhereSellingWizard(_megaPack, _megaPackLicenseChecker,
                new MegaPackEverywhereStateMachine(_asyncExecutor, MegaPackEverywhereSellingState.Initial), uiService,
                _webOfferService, _keyActivationStatisticsSender, _analytics, _payPalPaymentSystem, _fastSpringPaymentSystem, _inAppFastSpringPaymentSystem, _paddlePaymentSystem, _inAppPaddlePaymentSystem,
                _inAppCompatibilityChecker, _reactivateKeyService, _giraffeDisplayCondition, _offerAnalyticsSender,
                _paymentsParametersBuilder, purchaseFormSource,
                _discountOfferAnalyticsSender, _inAppSuccessfulPaymentDetector, _autoActivationService, _applicationSettings,
                _paymentSessionIdProvider, _succeededPurchaseObserver, _offerwallTunnelMap);
        }

        /// <summary>
        /// Always returns Products.MegaPackSale, so the fallback offer uses the same product on
        /// every call.
        /// </summary>
        private static Products GetMegaPackSale()
        {
            return Products.MegaPackSale;
        }

        private IOfferDesignProvider GetDesignProviderBySource()
        {
            // Selects the business design only when AddedAndRolledWith confirms the Enabled group.
            // Any other outcome falls back to the standard design.
            BusinessOfferSplitTest split = SplitTests.Get<BusinessOfferSplitTest>();
            bool isBusiness = split.AddedAndRolledWith(BusinessOfferSplitTest.Groups.Enabled);

            // The two provider classes are unrelated, and a C# conditional needs one branch
            // convertible to the other's type. The as cast to the interface gives both branches
            // that common type.
            return isBusiness ? new MegaPackWithBusinessOfferDesignProvider() : new MegaPackEverywhereOfferDesignProvider() as IOfferDesignProvider;
        }
    }
}

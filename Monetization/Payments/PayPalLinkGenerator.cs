/*
 * Turns one payment request into a PayPal checkout link. GenerateLinkFor maps the offer's product
 * to a fixed product ID and picks an optional subscription model with a first-period price and an
 * after-payment price. It also picks a fixed discount. It passes these, with the offer's total
 * price, currency, the application culture and a provider wrapping the default checkout URI, to
 * ServerSuppliedPayPalPayment and returns that object's GenerateLink result. Subscription prices
 * are read from the optional ISubscriptionPricesProvider at call time, and only promotion
 * subscription products consult it. Products with no ID mapping throw instead of yielding a link.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Net.Http;
using Analytics;
using Common.Tools;
using Monetization.Payments;
using Monetization.Payments.DefaultPaymentUriProviders;
using Monetization.Payments.PriceProvidersInterfaces;

namespace Monetization.Payments
{
    /// <summary>
    /// Holds no per-payment state beyond its constructor arguments, so one instance can build links
    /// for any number of payments; each call creates its own payment object and URI provider.
    /// </summary>
    public class PayPalLinkGenerator : ILinkGenerator
	{
		private readonly IWebPaymentAnalyticsSender _webPaymentAnalyticsSender;
		private readonly IEnvironmentProvider _environmentProvider;
		private readonly IAnalytics _analytics;
        /// <summary>
        /// Handed unchanged to every ServerSuppliedPayPalPayment; this class never disposes it, so
        /// its lifetime stays with whoever supplied it.
        /// </summary>
        private readonly HttpClient _httpClient;
        /// <summary>
        /// Passed unchanged to every payment as its culture argument.
        /// </summary>
        private readonly string _applicationCulture;
        /// <summary>
        /// May be null because the constructor makes it optional, but the period-model builders
        /// dereference it for every promotion subscription product. A generator built without it
        /// therefore throws NullReferenceException when asked for one of those links.
        /// </summary>
        private readonly ISubscriptionPricesProvider _pricesProvider;

        /// <summary>
        /// Built-in checkout URI, replaced when the constructor receives a non-blank override. It
        /// is parsed with new Uri only inside GenerateLinkFor, so a malformed override is not
        /// rejected at construction and instead throws UriFormatException on the first link
        /// request.
        /// </summary>
        private readonly string _paypalDefaultUriString =
            @"https://www.paypal.com/cgi-bin/webscr?cmd=_xclick&business=sales%40vendor.example&item_name=Dravoto+Video+Converter+Mega+Pack+Unlimited&amount=0.95&lc=US&no_shipping=1&currency_code=USD";

        public PayPalLinkGenerator(IWebPaymentAnalyticsSender webPaymentAnalyticsSender, IEnvironmentProvider environmentProvider, IAnalytics analytics, HttpClient httpClient, string applicationCulture, ISubscriptionPricesProvider pricesProvider = null, string defaultPaypalLink = null)
        {
            // Null, empty or whitespace-only overrides keep the built-in default instead of
            // replacing it with an unusable string.
            if (!string.IsNullOrWhiteSpace(defaultPaypalLink))
            {
                _paypalDefaultUriString = defaultPaypalLink;
            }

            _webPaymentAnalyticsSender = webPaymentAnalyticsSender;
            _environmentProvider = environmentProvider;
            _analytics = analytics;
            _httpClient = httpClient;
            _applicationCulture = applicationCulture;
            _pricesProvider = pricesProvider;
        }

        /// <summary>
        /// The subscription model, product ID and discount depend only on the product, while price,
        /// currency and session ID come from paymentInfo. For example,
        /// Products.MegaPackWeeklySubscriptionGiftCard gets a null subscription model, a discount of 19 and its
        /// mapped ID. A Products.Unknown offer reaches GetProductId and throws
        /// InvalidOperationException, so no link is produced.
        /// </summary>
        public string GenerateLinkFor(IPaymentInfo paymentInfo)
		{
		    // A fresh provider is built per call from the current default URI string, so no URI
		    // object is shared between links.
		    var defaultUriProvider = new DefaultUriProvider(new Uri(_paypalDefaultUriString));
            // Null for every product outside the promotion lists in GetAdvancedSubscription, so
            // the payment object then receives no subscription model.
            var subscriptionModel = GetAdvancedSubscription(paymentInfo);
            var paypal = new ServerSuppliedPayPalPayment(
                GetProductId(paymentInfo.Offer.Product),
                paymentInfo.Offer.TotalPrice,
                _applicationCulture,
                webPaymentAnalyticsSender: _webPaymentAnalyticsSender,
                environmentProvider: _environmentProvider,
                analytics: _analytics,
                httpClient: _httpClient,
                currency: paymentInfo.Offer.Currency.ToCurrencyCode(),
                uriProvider: defaultUriProvider,
                advancedSubscription: subscriptionModel,
                discountAmount: GetDiscountAmountForProduct(paymentInfo.Offer.Product));

		    paypal.SetPaymentSessionGuid(paymentInfo.PaymentSessionId);

		    return paypal.GenerateLink();
		}

        [Obsolete]
        private PayPalAdvancedSubscriptionModel GetOneWeekSubscriptionForRegularPack()
        {
            return new PayPalAdvancedSubscriptionModel
            {
                FirstPaymentPrice = 0.95M,
                FirstPeriodLength = 1,
                FirstPeriodTimeUnit = "W",
                AfterPaymentPrice = 4.95M,
            };
        }

        [Obsolete]
        private PayPalAdvancedSubscriptionModel GetOneMonthSubscriptionForRegularPack()
        {
            return new PayPalAdvancedSubscriptionModel
            {
                FirstPaymentPrice = 1.95M,
                FirstPeriodLength = 1,
                FirstPeriodTimeUnit = "M",
                AfterPaymentPrice = 9.95M,
            };
        }

        [Obsolete]
        private PayPalAdvancedSubscriptionModel GetSixMonthsSubscriptionForRegularPack()
        {
            return new PayPalAdvancedSubscriptionModel
            {
                FirstPaymentPrice = _pricesProvider.GetInitialLongPeriodPrice(),
                FirstPeriodLength = _pricesProvider.GetLongPeriodLength(),
                FirstPeriodTimeUnit = _pricesProvider.GetLongPeriodUnit(),
                AfterPaymentPrice = _pricesProvider.GetLongPeriodPrice(),
            };
        }

        /// <summary>
        /// Reads the four short-period values from the prices provider on every call and copies
        /// each one unchanged into the matching model property. Price changes in the provider
        /// therefore reach the next link without rebuilding this generator.
        /// </summary>
        private PayPalAdvancedSubscriptionModel GetShortPeriodSubscriptionForRegularPack()
        {
            return new PayPalAdvancedSubscriptionModel
            {
                FirstPaymentPrice = _pricesProvider.GetInitialShortPeriodPrice(),
                FirstPeriodLength = _pricesProvider.GetShortPeriodLength(),
                FirstPeriodTimeUnit = _pricesProvider.GetShortPeriodUnit(),
                AfterPaymentPrice = _pricesProvider.GetShortPeriodPrice(),
            };
        }

        /// <summary>
        /// Same shape as the short-period model but built from the long-period getters. It serves
        /// both the one-month and six-month promotions, so the period used for those products is
        /// whatever the provider reports, whatever the product name says.
        /// </summary>
        private PayPalAdvancedSubscriptionModel GetLongPeriodSubscriptionForRegularPack()
        {
            return new PayPalAdvancedSubscriptionModel
            {
                FirstPaymentPrice = _pricesProvider.GetInitialLongPeriodPrice(),
                FirstPeriodLength = _pricesProvider.GetLongPeriodLength(),
                FirstPeriodTimeUnit = _pricesProvider.GetLongPeriodUnit(),
                AfterPaymentPrice = _pricesProvider.GetLongPeriodPrice(),
            };
        }

        /// <summary>
        /// Every 1-week promotion gets the short-period model, and every 1-month, 6-month and
        /// second-position promotion gets the long-period one. All other products fall out of the
        /// switch and get null, including plain subscriptions such as
        /// Products.MegaPackOneMonthSubscription.
        /// </summary>
        private PayPalAdvancedSubscriptionModel GetAdvancedSubscription(IPaymentInfo paymentInfo)
        {
            switch (paymentInfo.Offer.Product)
            {
                case Products.RemoveBrandingPackOneWeekSubscriptionPromotion:
                case Products.SubtitlesPackOneWeekSubscriptionPromotion:
                case Products.WebPackOneWeekSubscriptionPromotion:
                case Products.SuperSpeedPackOneWeekSubscriptionPromotion:
                case Products.Mp3PackOneWeekSubscriptionPromotion:
                case Products.GoldPackOneWeekSubscriptionPromotion:
                case Products.MegaPackEverywhereOneWeekSubscription:
                case Products.MegaPackOneWeekSubscriptionPromotion10ExWs218:
                    return GetShortPeriodSubscriptionForRegularPack();
                case Products.RemoveBrandingPackOneMonthSubscriptionPromotion:
                case Products.RemoveBrandingPackSixMonthsSubscriptionPromotion:
                case Products.SubtitlesPackOneMonthSubscriptionPromotion:
                case Products.SubtitlesPackSixMonthsSubscriptionPromotion:
                case Products.WebPackOneMonthSubscriptionPromotion:
                case Products.WebPackSixMonthsSubscriptionPromotion:
                case Products.SuperSpeedPackOneMonthSubscriptionPromotion:
                case Products.SuperSpeedPackSixMonthsSubscriptionPromotion:
                case Products.Mp3PackOneMonthSubscriptionPromotion:
                case Products.Mp3PackSixMonthsSubscriptionPromotion:
                case Products.GoldPackOneMonthSubscriptionPromotion:
                case Products.GoldPackSixMonthsSubscriptionPromotion:
                case Products.RemoveBrandingPackOneMonthSecondPositionSubscriptionPromotion:
                case Products.SubtitlesPackOneMonthSecondPositionSubscriptionPromotion:
                case Products.WebPackOneMonthSecondPositionSubscriptionPromotion:
                case Products.SuperSpeedPackOneMonthSecondPositionSubscriptionPromotion:
                case Products.Mp3PackOneMonthSecondPositionSubscriptionPromotion:
                case Products.GoldPackOneMonthSecondPositionSubscriptionPromotion:
                case Products.MegaPackEverywhereOneMonthSubscription:
                    return GetLongPeriodSubscriptionForRegularPack();
            }

            return null;
        }

        /// <summary>
        /// Checks run in order: the gift-card offer returns 19, the listed exit offers and FVD
        /// premium subscription offers return 10, and every other product returns 0. Example:
        /// Products.FvcExitOffer misses the first check, matches the second and yields 10,
        /// which GenerateLinkFor passes on unchanged as discountAmount.
        /// </summary>
        private static double GetDiscountAmountForProduct(Products product)
        {
            if (product == Products.MegaPackWeeklySubscriptionGiftCard)
            {
                return 19;
            }

            if (product == Products.FvcExitOffer ||
                product == Products.MegaPackEverywhereExitOffer ||
                product == Products.FVDPremiumPackSubscription1WeekTrialUnlimited ||
                product == Products.FVDPremiumPackSubscription1WeekSubPromotion ||
                product == Products.FVDPremiumPackSubscription1WeekTrialUnlimitedOffer)
            {
                return 10;
            }

            return 0;
        }

        /// <summary>
        /// The incomplete-switch warning is suppressed because enum values without a case fall
        /// through to the exception at the end of the method.
        /// </summary>
        [SuppressMessage("ReSharper", "SwitchStatementMissingSomeCases")]
        private static string GetProductId(Products product)
        {
            switch (product)
            {
                // None gets its own exception type, separate from the out-of-range error raised
                // for unmapped products.
                case Products.Unknown:
                    throw new InvalidOperationException("Unknown product");
                case Products.InfinitePackOneYear:
                    return "dravotoaudioconverterinfinitepack1year";
                case Products.InfinitePackUnlimited:
                    return "dravotoaudioconverterinfinitepackunlimited";

                #region infinite packs

                case Products.MegaPackUnlimited:
                    return "dravotovideoconvertermegapackunlimited";
                case Products.MegaPackOneYear:
                    return "dravotovideoconvertermegapack1year";

                case Products.WebPackUnlimited:
                    return "dravotovideoconverterwebpackunlimited";
                case Products.WebPackOneYear:
                    return "dravotovideoconverterwebpack1year";
                case Products.WebPackSale:
                    return "webpacksale";

                case Products.GoldPackUnlimited:
                    return "dravotovideoconvertergoldpackunlimited";
                case Products.GoldPackOneYear:
                    return "dravotovideoconvertergoldpack1year";
                // This exit offer is also one of the products discounted by 10 in
                // GetDiscountAmountForProduct.
                case Products.FvcExitOffer:
                    return "dravoto-gold-pack-exit-offer";

                case Products.SubtitlesPackUnlimited:
                    return "dravotovideoconvertersubtitlepackunlimited";
                case Products.SubtitlesPackOneYear:
                    return "dravotovideoconvertersubtitle1year";
                case Products.SubtitlesPackSale:
                    return "subtitlespacksale85";

                case Products.SuperSpeedPackUnlimited:
                    return "superspeedpackunlimited";
                case Products.SuperSpeedPackOneYear:
                    return "superspeedpack1year";
                case Products.SuperSpeedPackSale:
                    return "superspeedpacksale45";
                // GoldPackUnlimitedExitOffer shares GoldPackUnlimitedA's ID.
                case Products.GoldPackUnlimitedA:
                case Products.GoldPackUnlimitedExitOffer:
                    return "dravotogoldpackunlimiteda";
                case Products.GoldPack1YearA:
                    return "dravotogoldpack1yeara";

                case Products.Mp3PackUnlimited:
                    return "videotomp3forever";
                case Products.Mp3PackOneYear:
                    return "videotomp31year";
                case Products.Mp3PackSale:
                    return "conversiontomp3sale85";

                case Products.RemoveBrandingPackSale:
                    return "removebrandingsale85";

                case Products.GoldPackSale:
                    return "goldpacksale85";

                case Products.KingLevel:
                    return "kinglevel";

                #endregion

                #region fvd

                case Products.FVDPremiumPack:
                    return "fvdpremiumpack";
                case Products.FVDPremiumPackUnlimited:
                    return "dravotovideodownloaderpremiumpackunlimited";
                case Products.FVDPremiumPack1Year:
                    return "dravotovideodownloaderpremiumpack1year";
                // These three sale variants share a single ID, so only the offer's price and other
                // inputs distinguish their links.
                case Products.PremiumPackSale:
                case Products.PremiumPackSaleExitOffer:
                case Products.PremiumPackSaleOffer:
                    return "premiumpacksale";
                case Products.PremiumConversionUnlimited:
                    return "premiumconversionunlimited";
                case Products.PremiumConversion1Year:
                    return "premiumconversion1year";
                case Products.FVDPremiumPackUnlimitedAlternative:
                    return "fvdpremiumpackunlimited";
                case Products.FVDPremiumPack1YearAlternative:
                    return "fvdpremiumpack1year";
                case Products.RemoveBrandingSubscription1Month:
                    return "dravotoremovebrandingsubscriptionfor1month";
                case Products.PremiumPackSubscription1Month:
                    return "dravotopremiumpacksubscriptionfor1month";
                case Products.FVDPremiumPackSubscription1MonthOffer:
                    return "fvd-premium-pack-subscription-1-month";
                case Products.FVDPremiumPackSubscription6MonthsOffer:
                    return "fvd-premium-pack-subscription-6-months";

                #endregion

                #region subscriptions
                // From here on, each plain subscription and its SB variant map to one ID, so
                // moving an offer between them leaves the product ID unchanged.
                case Products.WebPackOneMonthSubscription:
                    return "dravoto-web-pack-1-month-sb";
                case Products.WebPackSixMonthsSubscription:
                    return "dravoto-web-pack-6-month-sb";
                case Products.SuperSpeedPackOneMonthSubscription:
                    return "dravoto-super-speed-pack-1-month-sb";
                case Products.SuperSpeedPackSixMonthsSubscription:
                    return "dravoto-super-speed-pack-6-month-sb";
                case Products.GoldPackOneMonthSubscription:
                    return "dravoto-gold-pack-1-month-sb";
                case Products.GoldPackSixMonthsSubscription:
                    return "dravoto-gold-pack-6-month-sb";

                case Products.SubtitlesPackSixMonthsSubscription:
                    return "dravoto-subtitles-pack-6-month-sb";
                case Products.SubtitlesPackOneMonthSubscription:
                    return "dravoto-subtitles-pack-1-month-sb";

                case Products.MegaPackSubscription6Month:
                case Products.MegaPackSubscription6MonthSB:
                    return "dravoto-mega-pack-6-months-sb";
                case Products.MegaPackOneMonthSubscription:
                    return "dravoto-mega-pack-1-month-sb";

                // The FVD-offer variants join the plain and SB remove-branding subscriptions under
                // the same two IDs.
                case Products.RemoveBrandingPackSixMonthsSubscription:
                    return "dravoto-remove-branding-6-month-sb";
                case Products.RemoveBrandingPackOneMonthSubscription:
                    return "dravoto-remove-branding-1-month-sb";

                case Products.RemoveBrandingPackOneMonthSecondPositionSubscriptionPromotion:
                    return "dravoto-remove-branding-1-month-secondposition-sub-promotion";
                case Products.RemoveBrandingPackOneWeekSubscriptionPromotion:
                    return "dravoto-remove-branding-1-week-sub-promotion";
                case Products.RemoveBrandingPackOneMonthSubscriptionPromotion:
                    return "dravoto-remove-branding-1-month-sub-promotion";
                case Products.RemoveBrandingPackSixMonthsSubscriptionPromotion:
                    return "dravoto-remove-branding-6-month-sub-promotion";

                case Products.SubtitlesPackOneMonthSubscriptionPromotion:
                    return "dravoto-subtitles-pack-1-month-sub-promotion";
                case Products.SubtitlesPackOneMonthSecondPositionSubscriptionPromotion:
                    return "dravoto-subtitles-pack-1-month-secondposition-sub-promotion";
                case Products.SubtitlesPackSixMonthsSubscriptionPromotion:
                    return "dravoto-subtitles-pack-6-months-sub-promotion";
                case Products.SubtitlesPackOneWeekSubscriptionPromotion:
                    return "dravoto-subtitles-pack-1-week-sub-promotion";

                case Products.WebPackOneMonthSubscriptionPromotion:
                    return "dravoto-web-pack-1-month-sub-promotion";
                case Products.WebPackOneMonthSecondPositionSubscriptionPromotion:
                    return "dravoto-web-pack-1-month-secondposition-sub-promotion";
                case Products.WebPackSixMonthsSubscriptionPromotion:
                    return "dravoto-web-pack-6-months-sub-promotion";
                case Products.WebPackOneWeekSubscriptionPromotion:
                    return "dravoto-web-pack-1-week-sub-promotion";

                case Products.Mp3PackSixMonthsSubscription:
                    return "dravoto-mp3-6-month-sb";
                case Products.Mp3PackOneMonthSubscription:
                    return "dravoto-mp3-1-month-sb";

                case Products.Mp3PackOneMonthSubscriptionPromotion:
                    return "dravoto-mp3-1-month-sub-promotion";
                case Products.Mp3PackSixMonthsSubscriptionPromotion:
                    return "dravoto-mp3-6-months-sub-promotion";
                case Products.Mp3PackOneWeekSubscriptionPromotion:
                    return "dravoto-mp3-1-week-sub-promotion";
                case Products.Mp3PackOneMonthSecondPositionSubscriptionPromotion:
                    return "dravoto-mp3-1-month-secondposition-sub-promotion";

                case Products.SuperSpeedPackOneMonthSubscriptionPromotion:
                    return "dravoto-super-speed-pack-1-month-sub-promotion";
                case Products.SuperSpeedPackSixMonthsSubscriptionPromotion:
                    return "dravoto-super-speed-pack-6-months-sub-promotion";
                case Products.SuperSpeedPackOneWeekSubscriptionPromotion:
                    return "dravoto-super-speed-pack-1-week-sub-promotion";
                case Products.SuperSpeedPackOneMonthSecondPositionSubscriptionPromotion:
                    return "dravoto-super-speed-pack-1-month-secondposition-sub-promotion";

                case Products.GoldPackOneMonthSubscriptionPromotion:
                    return "dravoto-gold-pack-1-month-sub-promotion";
                case Products.GoldPackSixMonthsSubscriptionPromotion:
                    return "dravoto-gold-pack-6-months-sub-promotion";
                case Products.GoldPackOneWeekSubscriptionPromotion:
                    return "dravoto-gold-pack-1-week-sub-promotion";
                case Products.GoldPackOneMonthSecondPositionSubscriptionPromotion:
                    return "dravoto-gold-pack-1-month-secondposition-sub-promotion";
                case Products.MegaPackEverywhereOneMonthSubscription:
                    return "dravoto-mega-pack-1-month-secondposition-sub-promotion";
                case Products.MegaPackEverywhereOneWeekSubscription:
                    return "dravoto-mega-pack-1-week-sub-promotion";
                case Products.MegaPackOneWeekSubscriptionPromotion10ExWs218:
                    return "dravoto-mega-pack-1-week-sub-promotion-10";
                case Products.MegaPackTrialOneWeekSubscriptionExWs218:
                    return "dravoto-mega-pack-1-week-trial";
                case Products.MegaPackEverywhereSale:
                    return "dravoto-mega-pack-lifetime-sale";
                // This exit offer also receives the discount of 10 from
                // GetDiscountAmountForProduct.
                case Products.MegaPackEverywhereExitOffer:
                    return "dravoto-mega-pack-lifetime-exit-offer";
                // This is the only product that GetDiscountAmountForProduct discounts by 19.
                case Products.MegaPackWeeklySubscriptionGiftCard:
                    return "dravoto-mega-pack-weekly-subscription-gift-card";
                case Products.MegaPackEverywhereUnlimited:
                    return "dravoto-mega-pack-lifetime";
                case Products.SuperSalePack:
                    return "dravotosupersale";
                #endregion
            }

            // Reached by every enum value without a case above, so a product added to the enum
            // without a mapping fails when a link is requested, not at compile time.
            throw new ArgumentOutOfRangeException("Product not found");
        }
    }
}

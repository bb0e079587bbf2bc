/*
 * Produces the extra data object that the shopping cart checkout receives: app identity, language,
 * offer type and a block of localized texts. Language, version and app name are fixed at
 * construction. The texts are built for each payment from the offer's type, with highlighted
 * features from the feature provider. For the one-week trial, the price and renewal date are also
 * filled into a template.
 */
using Common;
using Monetization.Services.TextProviders.InApp;
using Monetization.Services.TextProviders.PackFeatures;
using Monetization.Services.TextProviders.ShoppingCart;
using SplitTesting;
using SplitTesting.Tests;
using System.Globalization;
using System.Linq;
using System;
using Toggling;

namespace Monetization.Payments
{
	public class ShoppingCartAdditionalDataProvider : IShoppingCartAdditionalDataProvider
	{
		private readonly int? _localServerPort;
		private readonly string _language;
		private readonly string _appVersion;
		private readonly string _appName;
		private readonly ShoppingCartTextProviderFactory _shoppingCartTextProviderFactory;
		private readonly IOfferFeatureProvider _offerFeatureProvider;

		public ShoppingCartAdditionalDataProvider(
			int? localServerPort,
			ApplicationSettings applicationSettings,
			ShoppingCartTextProviderFactory shoppingCartTextProviderFactory, 
			IOfferFeatureProvider offerFeatureProvider)
		{
			_localServerPort = localServerPort;
			// Only the language part of the culture is kept, so a culture such as "de-DE" becomes
			// "de".
			_language = CultureInfo.GetCultureInfo(applicationSettings.Culture).TwoLetterISOLanguageName;
			_appVersion = applicationSettings.TargetedVersion;
			// When the toggle is on, it overrides the application name reported to the cart,
			// whatever the current application is.
			_appName = Configuration.IsEnabled<FoundlingBuildConfigToggle>()
				? "Foundling"
				: applicationSettings.CurrentApplication.ToString();
			_shoppingCartTextProviderFactory = shoppingCartTextProviderFactory;
			_offerFeatureProvider = offerFeatureProvider;
		}

		public object Provide(IPaymentInfo paymentInfo)
		{
			const string promoImageUrl = "https://static.dravoto.example/mbl/images/mega_transparent.png";
			// The port may be null, in which case diapasonLength carries null. The offer type is
			// sent by its enum name.
			return new
			{
				diapasonLength = _localServerPort,
				language = _language,
				appVersion = _appVersion,
				appName = _appName,
				type = paymentInfo.Offer.Type.ToString(),
				localizationStrings = GetLocalizationStrings(paymentInfo),
				promoImageUrl = promoImageUrl
			};
		}

		private object GetLocalizationStrings(IPaymentInfo paymentInfo)
		{
			var megaPackTitleTextProvider = new MegaPackTitleTextProvider(paymentInfo.Offer);
			var oneWeekShoppingCartTextProvider = _shoppingCartTextProviderFactory.OneWeekTrial;
			var allFeaturesTextProviders = _shoppingCartTextProviderFactory.AllFeatures;
			
			// Only features flagged as highlighted are shown, in the order the provider returns
			// them.
			var features = _offerFeatureProvider.Provide(paymentInfo.Offer.Type, paymentInfo.Tunnel)
				.Where(x => x.IsHighlighted)
				.Select(x => x.FeatureText)
				.ToList();
			
			// Business, year, unlimited, one-month and six-month offers all get the same four
			// fields. Only the one-week trial adds descriptions, and any other offer type throws
			// NotSupportedException.
			switch (paymentInfo.Offer.Type)
			{
				case OfferType.Business:
					return new
					{
						title = megaPackTitleTextProvider.Title,
						features = features,
						allFeaturesTitle = allFeaturesTextProviders.InAppCheckoutAllProductFeaturesTitle,
						specialOffer = allFeaturesTextProviders.InAppCheckoutSpecialOffer
					};
				case OfferType.OneYear:
				case OfferType.Unlimited:
				case OfferType.SubscriptionMonth:
				case OfferType.SubscriptionSixMonths:
					return new
					{
						title = megaPackTitleTextProvider.Title,
						features = features,
						allFeaturesTitle = allFeaturesTextProviders.InAppCheckoutAllProductFeaturesTitle,
						specialOffer = allFeaturesTextProviders.InAppCheckoutSpecialOffer
					};
				case OfferType.SubscriptionWeek:
					string description;
					// The split test picks the one-time charge wording over the recurring charge
					// wording. Both go through the same price and date substitution.
					if (SplitTests.Get<ChangingEmailsWithPelriRenGiftSplitTest>().AddedAndRolledWith(ChangingEmailsWithPelriRenGiftSplitTest.Groups.Enabled))
					{
						description = PatchTrialRenewInformation(oneWeekShoppingCartTextProvider.InAppCheckoutFinishOneTimeChargeDescription, paymentInfo);
					}
					else
					{
						description = PatchTrialRenewInformation(oneWeekShoppingCartTextProvider.InAppCheckoutFinishChargeDescription, paymentInfo);
					}
					// With this toggle on, the two special-offer texts are joined with an HTML
					// line break and the three descriptions are left out of the result.
					if (Configuration.IsEnabled<FreeFvcConfigToggle>())
					{
						string promo = oneWeekShoppingCartTextProvider.InappCheckoutBuyWeekTrialSpecialOffer + "<br>" + oneWeekShoppingCartTextProvider.InAppCheckoutSpecialOffer;
						return new
						{
							title = megaPackTitleTextProvider.Title,
							features = features,
							allFeaturesTitle = oneWeekShoppingCartTextProvider.InAppCheckoutPartialProductFeaturesTitle,
							specialOffer = promo
						};
					}
					return new
					{
						title = megaPackTitleTextProvider.Title,
						features = features,
						allFeaturesTitle = oneWeekShoppingCartTextProvider.InAppCheckoutPartialProductFeaturesTitle,
						specialOffer = oneWeekShoppingCartTextProvider.InAppCheckoutSpecialOffer,
						description = oneWeekShoppingCartTextProvider.InAppCheckoutPromoDescription,
						description2 = oneWeekShoppingCartTextProvider.InAppCheckoutCancelTrialDescription,
						description3 = description
					};
				default:
					throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Fills %price% with the currency code and the renewal price, always with two decimals and
		/// a dot, so a renewal of 9.9 in dollars gives "USD 9.90". Fills %date% with the renewal
		/// date in the UI culture's short date form. A null template returns null before any date
		/// is computed.
		/// </summary>
		private string PatchTrialRenewInformation(string source, IPaymentInfo paymentInfo)
		{
			var subscription = paymentInfo.Offer as SubscriptionOffer;
			var pricePerPeriod = string.Format("{0} {1}",
				subscription?.Currency.ToCurrencyCode(), 
				subscription?.RenewalPrice.ToString("0.00", CultureInfo.InvariantCulture));

			return source?
				.Replace("%price%", pricePerPeriod)
				.Replace("%date%", GetSubscriptionRenewDate(subscription).ToString("d", CultureInfo.CurrentUICulture));
		}

		/// <summary>
		/// Counts from the current local time when the cart data is built, adding a year, one
		/// month, six months or seven days depending on the offer type. Types not listed get the
		/// current time unchanged.
		/// </summary>
		private DateTime GetSubscriptionRenewDate(SubscriptionOffer subscriptionOffer)
		{
			switch (subscriptionOffer.Type)
			{
				case OfferType.OneYear:
					return DateTime.Now.AddYears(1);
				case OfferType.SubscriptionMonth:
					return DateTime.Now.AddMonths(1);
				case OfferType.SubscriptionSixMonths:
					return DateTime.Now.AddMonths(6);
				case OfferType.SubscriptionWeek:
					return DateTime.Now.AddDays(7);
				default:
					return DateTime.Now;
			}
		}
	}
}

/*
 * Checks the payment side of monetization: link generators for several payment services, offer
 * factories, shopping-cart additional data, analytics fan-out and offer design providers. A shared
 * Prices stub gives every price method a distinct value, so each asserted number identifies the
 * method it came from. Link wraps a product in a PaymentInfo with a fixed session and hands it to
 * a generator, and Query pulls parameters back out of the produced URL. One test registers a split
 * test in the static SplitTests registry, and Dispose clears that registry after every test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using Common;
using Monetization.Model;
using Monetization.Payments;
using Monetization.Payments.DefaultPaymentUriProviders;
using Monetization.Payments.PriceProvidersInterfaces;
using Monetization.Services.AnalyticsSenders;
using Monetization.Services.DesignProviders;
using Monetization.Services.TextProviders.PackFeatures;
using Monetization.Services.TextProviders.ShoppingCart;
using Monetization.Services.TextProviders.ShoppingCart.FeatureListSelectors;
using Monetization.Services.TextProviders.ShoppingCart.FeatureProviders;
using Newtonsoft.Json.Linq;
using SplitTesting;
using SplitTesting.Tests;
using Tests.Helpers;
using Tests.MonetizationPayments;
using Environment = Tests.MonetizationPayments.Environment;
using Tests.SplitTesting;
using Xunit;

namespace Tests.Monetization
{
    public class PaymentsTests : IDisposable
    {
        /// <summary>
        /// Fixed session id, so every generated link and cart payload is built from the same
        /// PaymentInfo identity.
        /// </summary>
        static readonly Guid Session = new Guid("11111111-2222-3333-4444-555555555555");

        /// <summary>
        /// One stub serving four price interfaces. Because no two methods share a value, a 10 in a
        /// link can only be the initial long-period price and a 5 only the short-period price.
        /// </summary>
        class Prices : ISubscriptionPricesProvider, ICrossedOutSubscriptionPricesProvider, IUnlimitedPriceProvider, IDiscountAmountProvider
        {
            public decimal GetInitialShortPeriodPrice() => 1m;
            public decimal GetShortPeriodPrice() => 5m;
            public int GetShortPeriodLength() => 7;
            public string GetShortPeriodUnit() => "D";
            public decimal GetInitialLongPeriodPrice() => 10m;
            public decimal GetLongPeriodPrice() => 20m;
            public int GetLongPeriodLength() => 1;
            public string GetLongPeriodUnit() => "M";
            public decimal GetUnlimitedPeriodPrice() => 60m;
            public decimal GetBusinessPrice() => 299m;
            public decimal GetCrossedOutShortPeriodPrice() => 2m;
            public decimal GetCrossedOutLongPeriodPrice() => 30m;
            public decimal GetCrossedOutUnlimitedPeriodPrice() => 90m;
            public decimal GetCrossedOutBusinessPrice() => 399m;
            public decimal GetUnlimitedPrice() => 40m;
            public decimal GetDiscountAmount() => 15m;
        }

        class Dollars : IOfferCurrencyProvider
        {
            public Currency GetCurrency() => Currency.Usd;
        }

        /// <summary>
        /// Reports that no multiple-files survey was detected; it is passed to the feature
        /// selectors and feature providers that CartData builds.
        /// </summary>
        class Survey : Common.Services.IFileCountSurveyDetector
        {
            public bool IsMultipleFilesSurveyDetect() => false;
        }

        /// <summary>
        /// xUnit disposes the class after each test, so the split test registered through
        /// SplitTests.InitWith cannot leak into later tests.
        /// </summary>
        public void Dispose() => SplitTests.Clear();

        /// <summary>
        /// Unlimited and Business become a plain Offer at 25; every other type becomes a
        /// SubscriptionOffer at 25 with a renewal price of 9.9.
        /// </summary>
        static string Link(ILinkGenerator generator, Products product, OfferType type = OfferType.Unlimited) =>
            generator.GenerateLinkFor(new PaymentInfo(Session, type == OfferType.Unlimited || type == OfferType.Business
                ? (IOffer)new Offer(25m, product, PackType.Mega, type)
                : new SubscriptionOffer(25m, product, PackType.Mega, type, renewalPrice: 9.9m)));

        /// <summary>
        /// Parses the query string of a generated link into a name-value collection. A missing key
        /// comes back as null.
        /// </summary>
        static System.Collections.Specialized.NameValueCollection Query(string link) => HttpUtility.ParseQueryString(new Uri(link).Query);

        /// <summary>
        /// Builds the cart data provider with the first argument 8080, a de-DE culture and version
        /// 5.1 for the FV application. Several collaborators are passed as null.
        /// </summary>
        static ShoppingCartAdditionalDataProvider CartData() => new ShoppingCartAdditionalDataProvider(8080,
            new ApplicationSettings { Culture = "de-DE", TargetedVersion = "5.1", CurrentApplication = ApplicationType.FV },
            new ShoppingCartTextProviderFactory(
                new OneWeekTrialShoppingCartFeatureListSelector(new Survey(), null, null, new ShoppingCartOneWeekTrialDefaultFeatureProvider(), null),
                new AllFeaturesShoppingCartFeatureListSelector(new Survey(), null, null, new ShoppingCartAllFeatureDefaultFeatureProvider(), null, null)),
            new OfferFeatureProvider(new Survey()));

        [Fact]
        public void Each_generator_links_its_products_and_refuses_unmapped_ones()
        {
            // The 25 offer price is written into the tags as total=2500, which is the price in
            // hundredths.
            Assert.StartsWith("https://sites.fastspring.com/obsania/checkout/dravotoaudioconverterinfinitepackunlimited?tags=total=2500",
                Link(new FacFastSpringLinkGenerator(), Products.InfinitePackUnlimited));
            Assert.StartsWith("https://sites.fastspring.com/obsaniatest/product/dravotoaudioconverterinfinitepack1yearppt?",
                Link(new FacFastspringWithPaypalLinkGenerator(), Products.InfinitePackOneYear));
            // The two generators reject products they do not map with different exceptions:
            // InvalidOperationException for Unknown here, ArgumentOutOfRangeException for an
            // unmapped product below.
            Assert.Throws<InvalidOperationException>(() => Link(new FacFastSpringLinkGenerator(), Products.Unknown));
            Assert.Throws<ArgumentOutOfRangeException>(() => Link(new FacFastspringWithPaypalLinkGenerator(), Products.MegaPackUnlimited));

            var fvc = Link(new FvcFastSpringLinkGenerator("DE", null, new DirectContextualCommerceUriProvider(Environment.Production, ApplicationType.FV)), Products.MegaPackOneYear);
            // The country comes from the constructor argument DE, and the price 25 comes from the
            // offer that Link builds.
            Assert.Equal(new[] { "dravotovideoconvertermegapack1year", "DE", "25" }, new[] { "productName", "country", "price" }.Select(k => Query(fvc)[k]));
            var fvd = Link(new FvdFastSpringContextualCommerceLinkGenerator("FR", null, Environment.Staging), Products.FsCtxUnlimitedPremium);
            // With Environment.Staging the contextual commerce generator switches to the staging
            // host.
            Assert.StartsWith("http://staging-direct.dravoto.com/", fvd);
            Assert.Equal("dravotovideodownloaderpremiumpackunlimited", Query(fvd)["productName"]);
            Assert.Throws<ArgumentOutOfRangeException>(() => Link(new FvdFastSpringContextualCommerceLinkGenerator("FR", null, Environment.Staging), Products.MegaPackUnlimited));

            // UrlBase and ProductionUri are static, so these assignments stay in effect for any
            // later test in the same process. The placeholders take, in order, price, country,
            // custom, product name and currency.
            ServerSuppliedPayPalPayment.UrlBase = StandIn.Url + "/api/PaymentUrl?api_version=2&price={0}&country={1}&custom={2}&product_name={3}&currency={4}";
            PaddlePayment.ProductionUri = new Uri(StandIn.Url);
            var sender = new Recorder();
            var paypal = new PayPalLinkGenerator(sender, Environment.Production, null, null, "en-US", new Prices());
            var week = Link(paypal, Products.MegaPackEverywhereOneWeekSubscription, OfferType.SubscriptionWeek);
            // The weekly link takes its prices from Prices rather than the 25 offer price: amount
            // 5 is the short-period price, a1 1 the initial short-period price, and p1 7 with t1 D
            // the period length and unit.
            Assert.Equal(new[] { "dravoto-mega-pack-1-week-sub-promotion", "5", "1", "7", "D" }, new[] { "item_name", "amount", "a1", "p1", "t1" }.Select(k => Query(week)[k]));
            var promotion = Link(paypal, Products.MegaPackOneWeekSubscriptionPromotion10ExWs218, OfferType.SubscriptionWeek);
            // The promotion product uses its own item name, but the trial fields a1, p1 and t1
            // still come from the short-period stub values.
            Assert.Equal(new[] { "dravoto-mega-pack-1-week-sub-promotion-10", "1", "7", "D" }, new[] { "item_name", "a1", "p1", "t1" }.Select(k => Query(promotion)[k]));
            var gift = Link(paypal, Products.MegaPackWeeklySubscriptionGiftCard);
            // The gift card is sent as a one-off payment: the amount is the offer's 25, a discount
            // of 19 is added, and no trial price a1 is set.
            Assert.Equal(new[] { "dravoto-mega-pack-weekly-subscription-gift-card", "25", "19", null }, new[] { "item_name", "amount", "discount_amount", "a1" }.Select(k => Query(gift)[k]));
            // The PayPal generator has no mapping for the sale product and throws.
            Assert.Throws<ArgumentOutOfRangeException>(() => Link(paypal, Products.MegaPackEverywhereSale40));

            var paddle = Link(new PaddleLinkGenerator("US", sender, Environment.Production, null, null, new Prices()), Products.MegaPackSixMonthsSubscription, OfferType.SubscriptionSixMonths);
            // The six-month subscription takes the long-period prices: price 10 is the initial
            // long-period price and recurring_price 20 the renewal.
            Assert.Equal(new[] { "10", "20" }, new[] { "price", "recurring_price" }.Select(k => Query(paddle)[k]));
            Assert.Throws<ArgumentOutOfRangeException>(() => Link(new PaddleLinkGenerator("US", sender, Environment.Production, null, null, new Prices()), Products.MegaPackOneMonthTrial));

            var cart = Link(new ShoppingCartLinkGenerator("US", null, new ShoppingCartUriProvider(Environment.Production), CartData()), Products.MegaPackEverywhereUnlimited);
            Assert.Equal("dravoto-mega-pack-lifetime", Query(cart)["productName"]);
            // additionalData is Base64 of UTF-8 JSON from the cart data provider; for this offer
            // its type field is Unlimited.
            Assert.Equal("Unlimited", (string)JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(Query(cart)["additionalData"])))["type"]);
        }

        [Fact]
        public void Offer_factories_build_the_mega_pack_premium_and_exit_offers()
        {
            var factory = new PackOffersFactory(new Dollars());
            // The three offers come back in week, month, unlimited order.
            var offers = factory.GetMegaPackEverywhereOffers(new Prices()).ToArray();
            Assert.Equal(new[] { OfferType.SubscriptionWeek, OfferType.SubscriptionMonth, OfferType.Unlimited }, offers.Select(o => o.Type).ToArray());
            // The prices are the initial short-period price 1, the initial long-period price 10
            // and the unlimited-period price 60. The previous prices are the matching crossed-out
            // values.
            Assert.Equal(new[] { 1m, 10m, 60m }, offers.Select(o => o.Price));
            Assert.Equal(new[] { 2m, 30m, 90m }, offers.Select(o => o.PreviousPrice));
            // The weekly offer renews at the short-period price 5 and is sold as the trial weekly
            // subscription product.
            Assert.Equal(5m, ((SubscriptionOffer)offers[0]).RenewalPrice);
            Assert.Equal(Products.MegaPackTrialOneWeekSubscription, offers[0].Product);

            // The variant storage and random source are fixed, so the split test lands in the same
            // case on every run. InitWith publishes the service through the static SplitTests that
            // Dispose clears.
            var service = new SplitTestingService(new MemoryVariantStorage(), new RemoteExperiments(), new FixedRandom(0));
            service.AddSplitTest<BusinessOffer299SplitTest>();
            service.Initialize();
            SplitTests.InitWith(service);
            // With the business split test active, the last offer becomes Business at 299, crossed
            // out at 399.
            var business = factory.GetMegaPackEverywhereOffers(new Prices()).Last();
            Assert.Equal(new object[] { OfferType.Business, 299m, 399m, Products.MegaPackEverywhereUnlimitedBusiness },
                new object[] { business.Type, business.Price, business.PreviousPrice, business.Product });

            var exit = factory.GetPackThroughExitOffer(new Prices(), new Prices());
            // The exit offer is priced at the unlimited price 40, and its total of 25 equals 40
            // less the discount amount 15.
            Assert.Equal(new object[] { Products.MegaPackEverywhereExitOffer, 40m, 25m }, new object[] { exit.Product, exit.Price, exit.TotalPrice });

            var premium = new FvdPackOffersFactory(new Dollars()).GetPremiumPackOffers(new Prices()).ToArray();
            // The premium offers use the short-period price 5 for the month, the long-period price
            // 20 for six months and the unlimited-period price 60. Every one is marked as the
            // Premium pack.
            Assert.Equal(new[] { 5m, 20m, 60m }, premium.Select(o => o.Price));
            Assert.Equal(new[] { OfferType.SubscriptionMonth, OfferType.SubscriptionSixMonths, OfferType.Unlimited }, premium.Select(o => o.Type).ToArray());
            Assert.All(premium, o => Assert.Equal(PackType.Premium, o.Pack));
        }

        [Fact]
        public void Cart_data_gives_the_apps_identity_and_the_offers_texts()
        {
            var data = JObject.FromObject(CartData().Provide(new PaymentInfo(Session, new Offer(60m, Products.MegaPackEverywhereUnlimited, PackType.Mega, OfferType.Unlimited))));
            // Each value is read back as a string: diapasonLength is the constructor's 8080, the
            // language is the two-letter part of de-DE, and the version and application name come
            // from the settings.
            Assert.Equal(new[] { "8080", "de", "5.1", "FV", "Unlimited" }, new[] { "diapasonLength", "language", "appVersion", "appName", "type" }.Select(k => (string)data[k]));
            Assert.Equal("Buy the Mega Pack (Lifetime)", (string)data["localizationStrings"]["title"]);
            Assert.Equal("Convert to MP3", (string)data["localizationStrings"]["features"][0]);
            Assert.Equal("All product features", (string)data["localizationStrings"]["allFeaturesTitle"]);

            var trial = JObject.FromObject(CartData().Provide(new PaymentInfo(Session, new SubscriptionOffer(1m, Products.MegaPackTrialOneWeekSubscription, PackType.Mega, OfferType.SubscriptionWeek, renewalPrice: 9.9m))));
            Assert.Equal("Buy the Mega Pack (Trial)", (string)trial["localizationStrings"]["title"]);
            // For the trial the renewal price 9.9 is shown as USD 9.90, and the charge date is
            // seven days from now in the current culture's short date format.
            Assert.Equal("You will be charged USD 9.90 on " + DateTime.Now.AddDays(7).ToString("d") + ".", (string)trial["localizationStrings"]["description3"]);
            // An offer of type Trial has no cart text and is refused with NotSupportedException.
            Assert.Throws<NotSupportedException>(() => CartData().Provide(new PaymentInfo(Session, new Offer(1m, Products.MegaPackEverywhereUnlimited, PackType.Mega, OfferType.Trial))));
        }

        /// <summary>
        /// Analytics double that records every call as a short string. The pay event logs the
        /// offer's product and the payment system; the discount pay event logs only the payment
        /// system.
        /// </summary>
        class Sender : IOfferAnalyticsSender, IDiscountOfferAnalyticsSender
        {
            public readonly List<string> Sent = new List<string>();
            public void SendShowOfferEvent(string packName, string source = null) => Sent.Add("show " + packName + " " + source);
            public void SendPaySelectedEvent(IOffer offer, string paymentSystem, string source = null) => Sent.Add("pay " + offer.Product + " " + paymentSystem);
            public void SendShowDiscountOfferEvent(string packName, string source = null) => Sent.Add("show discount " + packName);
            public void SendPaySelectedDiscountEvent(IOffer offer, string paymentSystem, string source = null) => Sent.Add("pay discount " + paymentSystem);
        }

        [Fact]
        public void PackAnalyticsSender_fans_out_to_its_senders_and_the_design_providers_give_their_designs()
        {
            var first = new Sender();
            var second = new Sender();
            var discount = new Sender();
            // The builder collects any number of offer senders and discount senders; every call is
            // forwarded to each sender of the matching kind.
            var sender = PackAnalyticsSender.Create().WithOfferAnalyticsSender(first).WithOfferAnalyticsSender(second).WithDiscountOfferAnalyticsSender(discount);
            sender.SendShowOfferEvent("mega", "dvd");
            sender.SendPaySelectedEvent(new Offer(1m, Products.MegaPackEverywhereUnlimited, PackType.Mega, OfferType.Unlimited), "paypal");
            sender.SendShowDiscountOfferEvent("mega");
            // A null offer is passed through unchanged, and this double never reads it.
            sender.SendPaySelectedDiscountEvent(null, "card");
            // Plain senders never see discount events and the discount sender never sees plain
            // ones. Both plain senders get the same calls in the same order.
            Assert.Equal(new[] { "show mega dvd", "pay MegaPackEverywhereUnlimited paypal" }, first.Sent);
            Assert.Equal(first.Sent, second.Sent);
            Assert.Equal(new[] { "show discount mega", "pay discount card" }, discount.Sent);

            // Each provider returns one fixed design, so the three results line up with the three
            // providers.
            Assert.Equal(new[] { OfferDesign.Default, OfferDesign.TrialMegaPackEverywhere, OfferDesign.BusinessOfferButton },
                new IOfferDesignProvider[] { new DefaultOfferDesignProvider(), new MegaPackEverywhereOfferDesignProvider(), new MegaPackWithBusinessOfferDesignProvider() }.Select(d => d.GetOfferDesign()).ToArray());
        }
    }
}

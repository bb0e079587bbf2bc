/*
 * Tests the payment code: link builders for each payment service, URI providers per environment,
 * server-supplied links with their fallback, payment systems that open a link and report
 * analytics, session ids, price extraction, tunnel mapping, experiments and offer totals. Recorder
 * implements all six collaborator interfaces and appends every call to one shared list, so a test
 * can check both what was called and in what order. WithSession pins a payment to a fixed session
 * guid. Decode and Query then unpack the base64 JSON referrer from a generated link so that guid
 * can be compared. One test rewrites static endpoints on the PayPal and Paddle payment classes,
 * first to the test server and then to a free local port.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Web;
using Analytics;
using Analytics.Events.FVC;
using Common;
using Common.Tools;
using Common.Tools.AutonomousRemoteSettings;
using Common.Tools.PaymentLinkExperiments;
using Common.Tools.Web;
using Monetization.Payments;
using Monetization.Payments.DefaultPaymentUriProviders;
using Monetization.Payments.PaymentExperiment;
using Monetization.Payments.PriceProvidersInterfaces;
using Newtonsoft.Json.Linq;
using Tests.Helpers;
using Xunit;

namespace Tests.MonetizationPayments
{
    /// <summary>
    /// Returns whatever environment it was built with. Production and Staging are shared instances
    /// that the tests pass to URI providers and payments to select host names.
    /// </summary>
    public class Environment : IEnvironmentProvider
    {
        readonly ApplicationEnvironment _environment;
        public Environment(ApplicationEnvironment environment) { _environment = environment; }
        public ApplicationEnvironment GetEnvironment() => _environment;
        public static readonly Environment Production = new Environment(ApplicationEnvironment.Production);
        public static readonly Environment Staging = new Environment(ApplicationEnvironment.Staging);
    }

    /// <summary>
    /// One object serves as analytics sender, analytics sink, URL opener, in-app opener, executor
    /// and link generator. Each call is appended to Calls, so a single list shows the interleaving
    /// of session reports, opened links and events.
    /// </summary>
    public class Recorder : IWebPaymentAnalyticsSender, IAnalytics, IUrlOpener, IInAppOpener, IExecutor, ILinkGenerator
    {
        public readonly List<object> Calls = new List<object>();
        public void Send(Guid paymentGuid) => Calls.Add(paymentGuid);
        public void HandleEvent(IEvent e) => Calls.Add(e);
        public void OpenUrl(Uri uri) => Calls.Add(uri);
        /// <summary>
        /// Records the link plus the two-letter system code, so the in-app Paddle system shows up
        /// as the link followed by " PD".
        /// </summary>
        public void OpenInApp(string primaryPaymentLink, IPaymentInfo paymentInfo, string paymentSystemTwoLetters) => Calls.Add(primaryPaymentLink + " " + paymentSystemTwoLetters);
        /// <summary>
        /// Records both links and always reports completion, which lets a test assert on the out
        /// flag of the caller.
        /// </summary>
        public void OpenInApp(string primaryPaymentLink, string standByPaymentLink, IPaymentInfo paymentInfo, out bool isCompleted)
        {
            Calls.Add(primaryPaymentLink + " " + standByPaymentLink);
            isCompleted = true;
        }
        /// <summary>
        /// Runs the action inline, so work handed to the executor finishes before Pay returns and
        /// the order of Calls stays deterministic.
        /// </summary>
        public void Execute(Action action) => action();
        public void Execute(Action<object> a, object parameter) => a(parameter);
        /// <summary>
        /// Builds the link from the product name. For Products.MegaPackEverywhereUnlimited this is
        /// the address the payment systems test expects to see opened.
        /// </summary>
        public string GenerateLinkFor(IPaymentInfo paymentInfo) => "https://shop.example/" + paymentInfo.Offer.Product;
    }

    public class PaymentsTests
    {
        /// <summary>
        /// Fixed guid that WithSession stamps into payments and that Decode must read back out of
        /// every referrer.
        /// </summary>
        static readonly Guid Session = new Guid("11111111-2222-3333-4444-555555555555");

        /// <summary>
        /// Reverses the referrer encoding: base64 to UTF-8 text to a JSON object, then returns its
        /// AnalyticSessionGuid field as a string.
        /// </summary>
        static string Decode(string base64) => (string)JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(base64)))["AnalyticSessionGuid"];

        /// <summary>
        /// Splits a link's query string into name/value pairs, undoing URL escaping, so a test can
        /// read single parameters.
        /// </summary>
        static System.Collections.Specialized.NameValueCollection Query(string link) => HttpUtility.ParseQueryString(new Uri(link).Query);

        /// <summary>
        /// Sets the session before GenerateLink is called, because the referrer embeds that guid
        /// and the assertions compare it with Session.
        /// </summary>
        static T WithSession<T>(T payment) where T : WebPayment
        {
            payment.SetPaymentSessionGuid(Session);
            return payment;
        }

        [Fact]
        public void FastSpringPayment_links_carry_the_price_currency_coupon_and_session()
        {
            var sender = new Recorder();
            // FastSpring prices appear in hundredths with no decimal point, so 29.99 becomes
            // total=2999 in the tags parameter.
            var oneStep = WithSession(FastSpringPayment.CreateOneStepPayment("megapack", sender, 29.99m, "user"));
            Assert.StartsWith("https://sites.fastspring.com/obsania/checkout/megapack?tags=total=2999&referrer=", oneStep.GenerateLink());
            Assert.Equal(Session.ToString(), Decode(Query(oneStep.GenerateLink())["referrer"]));
            oneStep.SendAnalytics();
            // SendAnalytics must hand exactly one value to the sender, and that value is the
            // session guid.
            Assert.Equal(Session, Assert.Single(sender.Calls));

            // With a null sender and EUR currency, 19.5 is written as 1950 in both total and
            // total_eur, followed by the referrer, then currency and coupon last.
            var twoStep = WithSession(FastSpringPayment.CreatePayment("megapack", null, 19.5m, "user", "EUR", "SAVE10"));
            Assert.Matches("^https://sites.fastspring.com/obsania/product/megapack\\?tags=total=1950,total_eur=1950&referrer=[^&]+&currency=EUR&coupon=SAVE10$", twoStep.GenerateLink());
            // The test store uses its own store path. With no session set, the expected link stops
            // after the tags, with no referrer, currency or coupon.
            var test = FastSpringPayment.CreateTwoStepTestStorePayment("megapack", null, 5m, null);
            Assert.Equal("https://sites.fastspring.com/obsaniatest/product/megapack?tags=total=500", test.GenerateLink());
        }

        [Fact]
        public void DirectContextualCommerce_and_ShoppingCart_payments_build_the_direct_store_links()
        {
            var direct = WithSession(new DirectContextualCommercePayment(null, 12.5m, new DirectContextualCommerceUriProvider(Environment.Production, ApplicationType.FV), "mega-pack", "DE"));
            var link = direct.GenerateLink();
            Assert.StartsWith("https://direct.dravoto.com/ContextualCommerce?", link);
            // Unlike FastSpring, the direct store takes the price as a plain decimal, so 12.5
            // stays "12.5".
            Assert.Equal(new[] { "DE", "12.5", "mega-pack" }, new[] { Query(link)["country"], Query(link)["price"], Query(link)["productName"] });
            Assert.Equal(Session.ToString(), Decode(Query(link)["referrer"]));

            // The staging cart link is plain http with isTestMode=True. The anonymous
            // additional-data object travels inside the link.
            var cart = WithSession(new ShoppingCartPayment(null, 30m, new ShoppingCartUriProvider(Environment.Staging), "mega-pack", "US", 5m, new { Items = new[] { "backup" } }));
            link = cart.GenerateLink();
            Assert.StartsWith("http://staging-direct.dravoto.com/ShoppingCart?isTestMode=True&productName=mega-pack&", link);
            // additionalData is base64 of the JSON-serialised object, so decoding it gives back
            // the Items array.
            Assert.Equal("backup", (string)JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(Query(link)["additionalData"])))["Items"][0]);
            Assert.Equal(Session.ToString(), Decode(Query(link)["referrer"]));
        }

        [Fact]
        public void Uri_providers_for_production_and_staging()
        {
            // One set of values is shared by every provider. Each provider is expected to copy
            // only the parameters its endpoint uses.
            var values = new PaymentQueryParametersModel { ProductName = "p", Referrer = "r", FinalStateData = "f", Price = "1", Country = "FR" };
            // Production gives https with isTestMode=False. The checkout popup is the only
            // provider here whose link includes finalStateData.
            Assert.Equal("https://direct.dravoto.com/FastSpringCheckoutPopup?isTestMode=False&productName=p&referrer=r&finalStateData=f",
                new CheckoutPopupUriProvider(Environment.Production).ProvideUri(values).AbsoluteUri);
            // On staging, this provider is expected to produce the checkout popup path with only
            // the product name and referrer.
            Assert.Equal("http://staging-direct.dravoto.com/FastSpringCheckoutPopup?isTestMode=True&productName=p&referrer=r",
                new DirectContextualCommerceUriProvider(Environment.Staging).ProvideUri(values).AbsoluteUri);
            // The product-updater variant adds country and price ahead of the product name and
            // referrer.
            Assert.Equal("http://staging-direct.dravoto.com/ContextualCommerce?country=FR&price=1&productName=p&referrer=r",
                new ProductUpdaterDirectContextualCommerceUriProvider(Environment.Staging).ProvideUri(values).AbsoluteUri);
            // Without additional data the cart link still ends with an empty additionalData
            // parameter.
            Assert.Equal("https://direct.dravoto.com/ShoppingCart?isTestMode=False&productName=p&referrer=r&additionalData=",
                new ShoppingCartUriProvider(Environment.Production).ProvideUri(values).AbsoluteUri);
            // The product name is appended to the base path. The tags value is escaped ("=" as
            // %3d, "," as %2c), and the currency comes from the IOfferCurrencyProvider.
            Assert.Equal("https://fs.example/store/p?tags=total%3d1%2ctotal_eur%3d1&referrer=r&currency=EUR",
                new FastspringUriProvider(new EuroCurrency(), new Uri("https://fs.example/store")).ProvideUri(values).AbsoluteUri);
            // "+", "/" and "=" all occur in base64 referrers, so they must survive escaping and
            // come back unchanged from the query string.
            values.Referrer = "a+b/c=";
            Assert.Equal("a+b/c=", Query(new FastspringUriProvider(new EuroCurrency(), new Uri("https://fs.example/store")).ProvideUri(values).AbsoluteUri)["referrer"]);
        }

        /// <summary>
        /// Currency provider that always answers Euro, for the FastSpring URI provider.
        /// </summary>
        class EuroCurrency : IOfferCurrencyProvider
        {
            public Currency GetCurrency() => Currency.Euro;
        }

        [Fact]
        public void Server_supplied_payments_take_the_servers_address_and_fall_back_to_the_default()
        {
            // Placeholders {0} to {4} take price, country, custom, product name and currency.
            // Pointing the base at the test server lets the server supply the PayPal link.
            ServerSuppliedPayPalPayment.UrlBase = StandIn.Url + "/api/PaymentUrl?api_version=2&price={0}&country={1}&custom={2}&product_name={3}&currency={4}";
            PaddlePayment.ProductionUri = new Uri(StandIn.Url);
            // Address used when the server cannot be reached. Both payment types get the same one.
            var fallback = new DefaultUriProvider(new Uri("https://fallback.example/pay?x=1"));
            var analytics = new Recorder();

            // With an advanced subscription, the expected link charges AfterPaymentPrice (25), not
            // the 20 passed as price. The first period becomes a1/p1/t1, the culture "de-DE"
            // yields country DE, and the "&" in the item name survives escaping.
            var payPal = WithSession(new ServerSuppliedPayPalPayment("mega & co", 20m, "de-DE", null, Environment.Production, analytics, null, "EUR", fallback,
                new PayPalAdvancedSubscriptionModel { FirstPaymentPrice = 1m, FirstPeriodLength = 7, FirstPeriodTimeUnit = "D", AfterPaymentPrice = 25m }));
            var link = payPal.GenerateLink();
            Assert.StartsWith("https://www.paypal.com/cgi-bin/webscr?cmd=_xclick&", link);
            Assert.Equal(new[] { "25", "DE", "mega & co", "EUR", "1", "7", "D" },
                new[] { "amount", "country", "item_name", "currency_code", "a1", "p1", "t1" }.Select(k => Query(link)[k]));
            Assert.Equal(Session.ToString(), Decode(Query(link)["custom"]));

            // Paddle takes the product id as a path segment. The subscription's first and next
            // prices are expected as price and recurring_price, with the session in passthrough.
            var paddle = WithSession(new PaddlePayment(null, Environment.Production, "551", "US", fallback, analytics, null,
                new PaddleAdvancedSubscription { FirstPeriodPrice = 1m, NextPeriodPrice = 9.99m }));
            link = paddle.GenerateLink();
            Assert.StartsWith("https://pay.paddle.com/checkout/551?", link);
            Assert.Equal(new[] { "US", "1", "9.99" }, new[] { "country", "price", "recurring_price" }.Select(k => Query(link)[k]));
            Assert.Equal(Session.ToString(), Decode(Query(link)["passthrough"]));
            // Links obtained from the server raise no analytics events; events appear only on the
            // failure path below.
            Assert.Empty(analytics.Calls);

            // Doubled braces keep literal {0} to {4} in the interpolated string for later
            // formatting. The free port has no listener, so the request fails.
            ServerSuppliedPayPalPayment.UrlBase = $"http://127.0.0.1:{LocalServer.FreePort()}/api/PaymentUrl?price={{0}}&country={{1}}&custom={{2}}&product_name={{3}}&currency={{4}}";
            PaddlePayment.ProductionUri = new Uri($"http://127.0.0.1:{LocalServer.FreePort()}");
            // On failure, PayPal returns the fallback address unchanged.
            Assert.Equal("https://fallback.example/pay?x=1", new ServerSuppliedPayPalPayment("mega", 20m, "de", null, Environment.Production, analytics, null, "USD", fallback).GenerateLink());
            // Paddle, by contrast, appends its passthrough session to the fallback address.
            link = WithSession(new PaddlePayment(null, Environment.Production, "551", "US", fallback, analytics, null, null)).GenerateLink();
            Assert.Equal(Session.ToString(), Decode(Query(link)["passthrough"]));
            Assert.StartsWith("https://fallback.example/pay?x=1&passthrough=", link);
            // The failing PayPal and Paddle requests leave exactly these four events, in this
            // order.
            Assert.Equal(new[] { typeof(DefaultPaypalPaymentLinkGeneratedEvent), typeof(PaymentUrlRequestErrorEvent), typeof(PaymentUrlRequestErrorEvent), typeof(DefaultPaddlePaymentLinkGeneratedEvent) },
                analytics.Calls.Select(c => c.GetType()));
        }

        [Fact]
        public void Payment_systems_open_the_link_and_report_the_session()
        {
            // The trial offer, the "dvd pasted" source and the DVD tunnel feed the analytics
            // strings checked below: "Trial", "dvd_pasted" and "dvd".
            var info = new PaymentInfo(Session, new Offer(9m, Products.MegaPackEverywhereUnlimited, PackType.Mega, OfferType.Trial), MegaPackPurchaseFormSource.DvdPasted) { Tunnel = OfferwallTunnel.DvdOffer };
            var link = new Uri("https://shop.example/MegaPackEverywhereUnlimited");

            var r = new Recorder();
            // Every collaborator is the same Recorder, so the session report, the opened link and
            // the event all land in one list.
            new FastSpringSystem(r, r, r, r, r).Pay(info);
            // The first two entries are the session guid and the opened link, and the third is the
            // checkout event.
            var opened = (OpenCheckoutInBrowserEvent)r.Calls[2];
            Assert.Equal(new object[] { Session, link }, r.Calls.Take(2));
            Assert.Equal(new[] { "Trial", "FS", "dvd_pasted", "dvd" }, new[] { opened.OfferType, opened.PaymentSystem, opened.Source, opened.Tunnel });

            r = new Recorder();
            new PayPalSystem(r, r, r, r).Pay(info);
            new PaddlePaymentSystem(r, r, r, r).Pay(info);
            new InAppPaddlePaymentSystem(r, r, r).Pay(info);
            new InAppFastspringPaymentSystem(r, null, r, r).Pay(info, out var completed);
            Assert.True(completed);
            // Each system reports the session first and then opens. The in-app Paddle system adds
            // its "PD" code, and the in-app FastSpring system receives the generated link as both
            // primary and stand-by link.
            Assert.Equal(new object[] { Session, link, Session, link, Session, link + " PD", Session, link + " " + link }, r.Calls);
        }

        [Fact]
        public void Session_ids_product_ids_and_analytics_strings()
        {
            // Session ids are cached per product: repeat calls for one product agree, while other
            // products get their own id.
            var sessions = new PaymentSessionIdProvider();
            var first = sessions.GetPaymentSessionId(Products.MegaPackEverywhereUnlimited);
            Assert.Equal(first, sessions.GetPaymentSessionId(Products.MegaPackEverywhereUnlimited));
            Assert.NotEqual(first, sessions.GetPaymentSessionId(Products.MegaPackEverywhereSale));
            // Refresh drops the cached id for that product, so the next request yields a new one.
            sessions.Refresh(Products.MegaPackEverywhereUnlimited);
            Assert.NotEqual(first, sessions.GetPaymentSessionId(Products.MegaPackEverywhereUnlimited));
            // PaymentInfo takes its session id from the provider, using the offer's product.
            Assert.Equal(first, new PaymentInfo(new FixedSession(first), new Offer(1m, Products.MegaPackEverywhereUnlimited, PackType.Mega, OfferType.Unlimited)).PaymentSessionId);

            Assert.Equal("dravoto-mega-pack-lifetime", OfferNameToCanonicalProductIdMapping.GetCanonicalProductId(Products.MegaPackEverywhereUnlimited));
            // The two kinds of unmapped product fail differently: Unknown with
            // InvalidOperationException, PremiumSale with ArgumentOutOfRangeException.
            Assert.Throws<InvalidOperationException>(() => OfferNameToCanonicalProductIdMapping.GetCanonicalProductId(Products.Unknown));
            Assert.Throws<ArgumentOutOfRangeException>(() => OfferNameToCanonicalProductIdMapping.GetCanonicalProductId(Products.PremiumSale));

            Assert.Equal("trial", OfferType.Trial.ToAnalyticsString());
            Assert.Equal("dvd_offerwall", MegaPackPurchaseFormSource.FromDvdOfferwall.ToAnalyticsString());
            Assert.Equal("Giraffe Mega Pack", Products.MegaPackEverywhereSale.ToUserBehaviorAnalyticsString(PackType.Mega));
            Assert.Equal("paste_url", OfferwallTunnel.PasteUrlOffer.ToAnalyticString());
        }

        class FixedSession : IPaymentSessionIdProvider
        {
            readonly Guid _id;
            public FixedSession(Guid id) { _id = id; }
            public Guid GetPaymentSessionId(Products product) => _id;
            public void Refresh(Products product) { }
        }

        /// <summary>
        /// Top-level keys are comma-separated country lists plus an "all_others" catch-all. Below
        /// them come pack names and then named prices.
        /// </summary>
        const string CountryPrices = "{\"DE,AT\":{\"mega\":{\"Unlimited\":39.95,\"Discount\":30}},\"all_others\":{\"mega\":{\"Unlimited\":29.95,\"OneYear\":19.95}}}";

        /// <summary>
        /// Settings holder whose JSON the lazy extractor reads; left null, it yields only defaults.
        /// </summary>
        class RemoteSettings : IAutonomousRemoteSettings
        {
            public string Settings { get; set; }
        }

        [Fact]
        public void Price_extractors_read_country_and_pack_prices_with_defaults()
        {
            // Both extractors must give identical answers. Lowercase "at" still matches the
            // "DE,AT" entry.
            foreach (var german in new IPriceExtractor[] { new LegacyPriceExtractor(CountryPrices, "at", "mega"), new LazyPriceExtractor(new RemoteSettings { Settings = CountryPrices }, "AT", "mega") })
            {
                Assert.Equal(39.95m, german.GetValue("Unlimited", 1m));
                Assert.Equal(30, german.GetValue("Discount", 0));
                // A price missing from the matched country entry returns the caller's default
                // rather than falling through to all_others.
                Assert.Equal(9m, german.GetValue("OneYear", 9m));
            }
            // A country not listed anywhere reads from "all_others".
            Assert.Equal(19.95m, new LegacyPriceExtractor(CountryPrices, "US", "mega").GetValue("OneYear", 1m));
            // With no settings at all, every lookup returns its default.
            Assert.Equal(2m, new LazyPriceExtractor(new RemoteSettings(), "US", "mega").GetValue("OneYear", 2m));

            // The variant extractor is keyed by pack type name. "OneYear" holds the non-numeric
            // "n/a", and the empty KingLevel entry holds no prices.
            var variant = new PriceExtractor("{\"Mega\":{\"Unlimited\":49.95,\"OneYear\":\"n/a\",\"DiscountPrice\":24.95,\"Discount\":50},\"KingLevel\":{}}", PackType.Mega);
            IPackTwoPricesProviderWithDiscount prices = new PackTwoPricesProvider(variant, 10m, 20m, 15m, 25);
            // Unlimited, discount price and discount come from the JSON. One-year falls back to
            // the constructor's 10 because "n/a" is not a number.
            Assert.Equal(new[] { 49.95m, 10m, 24.95m, 50m }, new[] { prices.GetUnlimitedPrice(), prices.GetOneYearPrice(), prices.GetDiscountPrice(), prices.GetDiscount() });
            // The Web pack type is rejected when the extractor is constructed, even with empty
            // JSON.
            Assert.Throws<ArgumentOutOfRangeException>(() => new PriceExtractor("{}", PackType.Web));

            // Without an extractor the exit offer is expected to cost 19; with one it reads
            // UnlimitedPrice from the "exit" pack.
            Assert.Equal(19m, new ExitOfferPriceProvider().GetUnlimitedPrice());
            Assert.Equal(29.95m, new ExitOfferPriceProvider(new LegacyPriceExtractor("{\"all_others\":{\"exit\":{\"UnlimitedPrice\":29.95}}}", "US", "exit")).GetUnlimitedPrice());
        }

        [Fact]
        public void OfferwallTunnelMap_follows_dvd_tracks_and_sources()
        {
            var map = new OfferwallTunnelMap();
            // A new map starts in the Common tunnel.
            Assert.Equal(OfferwallTunnel.Common, map.Tunnel);
            map.SetSource(MegaPackPurchaseFormSource.FromPasteUrl);
            Assert.Equal(OfferwallTunnel.PasteUrlOffer, map.Tunnel);
            // Two DVD tracks added and one removed leave one DVD track, which is expected to
            // switch the tunnel to DvdOffer.
            map.TrackAdded(MediaFormat.DVD);
            map.TrackAdded(MediaFormat.DVD);
            map.TrackRemoved(MediaFormat.DVD);
            Assert.Equal(OfferwallTunnel.DvdOffer, map.Tunnel);
            // The MP3 offerwall source is expected to give Mp3Offer even though a DVD track is
            // still counted.
            map.SetSource(MegaPackPurchaseFormSource.FromMp3Offerwall);
            Assert.Equal(OfferwallTunnel.Mp3Offer, map.Tunnel);
            // With the tracks cleared and a menu source, the tunnel returns to Common.
            map.AllTracksRemoved();
            map.SetSource(MegaPackPurchaseFormSource.FromMenu);
            Assert.Equal(OfferwallTunnel.Common, map.Tunnel);
            // The DVD auto-click source yields DvdOffer without any track.
            map.SetSource(MegaPackPurchaseFormSource.DvdAutoClick);
            Assert.Equal(OfferwallTunnel.DvdOffer, map.Tunnel);
        }

        /// <summary>
        /// In-memory experiment store. Its dictionary indexer throws on an unknown product, so
        /// callers check Contains first.
        /// </summary>
        class Storage : IPaymentLinkExperimentsStorage
        {
            public readonly Dictionary<string, string> Values = new Dictionary<string, string>();
            public bool Contains(string productName) => Values.ContainsKey(productName);
            public string GetExperimentValue(string productName) => Values[productName];
            public void SaveExperiment(string productName, string experimentValue) => Values[productName] = experimentValue;
        }

        /// <summary>
        /// Records each stored experiment value it receives and always answers variant "B" with a
        /// link built from the product name.
        /// </summary>
        class Experiments : IExperimentProvider
        {
            public readonly List<string> Previous = new List<string>();
            public PaymentExperiment ProvideExperiment(string productName, string paymentButton, decimal paymentAmount, string country, string referrer, string experimentValue)
            {
                Previous.Add(experimentValue);
                return new PaymentExperiment("B", "https://shop.example/" + productName);
            }
        }

        [Fact]
        public void Experiment_retriever_stores_the_variant_and_sends_it_next_time_and_offers_total()
        {
            var storage = new Storage();
            var experiments = new Experiments();
            var retriever = new FastSpringPaymentExperimentRetriever(experiments, storage);
            // The first call finds nothing stored and passes "". The retriever saves the returned
            // "B", and the second call passes it back.
            Assert.Equal("https://shop.example/mega", retriever.GetExperiment("mega", 10m, "US", "r").Link);
            retriever.GetExperiment("mega", 10m, "US", "r");
            Assert.Equal(new[] { "", "B" }, experiments.Previous);
            Assert.Equal("B", storage.Values["mega"]);

            var items = new IAdditionalOfferItem[] { new AdditionalOfferItem(Products.MegaPackEverywhereSale, OfferType.Unlimited, 5m), new AdditionalOfferItem(Products.MegaPackEverywhereSale, OfferType.Unlimited, 2.5m) };
            // The total is 30 plus 5 plus 2.5 for the extra items, minus the 10 discount, which
            // gives 27.5.
            Assert.Equal(27.5m, new Offer(30m, Products.MegaPackEverywhereUnlimited, PackType.Mega, OfferType.Unlimited, additionalItems: items, discountAmount: 10m).TotalPrice);
            var subscription = new SubscriptionOffer(60m, Products.MegaPackEverywhereUnlimited, PackType.Mega, OfferType.SubscriptionSixMonths, additionalItems: items);
            // The six-month subscription totals 60 plus 7.5 = 67.5, and its per-month price is 60
            // / 6 = 10.
            Assert.Equal(new[] { 67.5m, 10m }, new[] { subscription.TotalPrice, subscription.PerMonthPrice });
            // A subscription offer built with a non-subscription offer type is rejected.
            Assert.Throws<ArgumentException>(() => new SubscriptionOffer(1m, Products.MegaPackEverywhereUnlimited, PackType.Mega, OfferType.Unlimited));
        }
    }
}

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Common;
using Common.Tools;
using Monetization.Payments;
using Monetization.Payments.DefaultPaymentUriProviders;
using Monetization.Services.TextProviders.PackFeatures;
using Monetization.Services.TextProviders.ShoppingCart;
using Monetization.Services.TextProviders.ShoppingCart.FeatureListSelectors;
using Monetization.Services.TextProviders.ShoppingCart.FeatureProviders;

namespace Examples
{
    public static partial class Program
    {
        static void RegisterPaymentExamples()
        {
            // checkout <kind> <product> <price>: the checkout link of one payment; paypal and paddle ask the
            // stand-in server (stubs/StandInServer) for it. The generator kinds take a Products name (such as
            // MegaPackEverywhereUnlimited) and link a lifetime offer of it at that price.
            Commands["checkout"] = args =>
            {
                ServerSuppliedPayPalPayment.UrlBase = StandIn + "api/PaymentUrl?api_version=2&price={0}&country={1}&custom={2}&product_name={3}&currency={4}";
                PaddlePayment.ProductionUri = new Uri(StandIn);
                // With the invariant culture, "9.99" gives 9.99 whatever the machine's locale.
                // "9,99" is read with ',' as a group separator and gives 999.
                var price = decimal.Parse(args[2], CultureInfo.InvariantCulture);
                var production = new ProductionEnvironment();
                // This address goes only to the paypal and paddle payments, not to any generator.
                var fallback = new DefaultUriProvider(new Uri("https://direct.dravoto.com/"));
                // The table holds factories rather than instances, so only the chosen kind is
                // constructed; the other kinds' constructors never run.
                var payments = new Dictionary<string, Func<WebPayment>>
                {
                    ["fastspring"] = () => FastSpringPayment.CreateOneStepPayment(args[1], null, price, "example-user"),
                    ["fastspring-twostep"] = () => FastSpringPayment.CreatePayment(args[1], null, price, "example-user"),
                    ["fastspring-test"] = () => FastSpringPayment.CreateTwoStepTestStorePayment(args[1], null, price, "example-user"),
                    ["direct"] = () => new DirectContextualCommercePayment(null, price, new DirectContextualCommerceUriProvider(production, ApplicationType.FV), args[1], "US"),
                    ["cart"] = () => new ShoppingCartPayment(null, price, new ShoppingCartUriProvider(production), args[1], "US"),
                    ["paypal"] = () => new ServerSuppliedPayPalPayment(args[1], price, "en-US", null, production, null, null, "USD", fallback),
                    ["paddle"] = () => new PaddlePayment(null, production, args[1], "US", fallback, null, null, null),
                };
                // cartData is built on every run, though only cart-generator uses it. It feeds the
                // shopping-cart text factory with a one-week-trial selector and an all-features
                // selector, each given a survey detector that always answers false.
                var cartData = new ShoppingCartAdditionalDataProvider(null,
                    new ApplicationSettings { Culture = CultureInfo.CurrentUICulture.Name, TargetedVersion = "1.0", CurrentApplication = ApplicationType.FV },
                    new ShoppingCartTextProviderFactory(
                        new OneWeekTrialShoppingCartFeatureListSelector(new NoFileCountSurvey(), null, null, new ShoppingCartOneWeekTrialDefaultFeatureProvider(), null),
                        new AllFeaturesShoppingCartFeatureListSelector(new NoFileCountSurvey(), null, null, new ShoppingCartAllFeatureDefaultFeatureProvider(), null, null)),
                    new OfferFeatureProvider(new NoFileCountSurvey()));
                var generators = new Dictionary<string, Func<ILinkGenerator>>
                {
                    ["fac-generator"] = () => new FacFastSpringLinkGenerator(),
                    ["fac-paypal-generator"] = () => new FacFastspringWithPaypalLinkGenerator(),
                    ["fvc-generator"] = () => new FvcFastSpringLinkGenerator("US", null, new DirectContextualCommerceUriProvider(production, ApplicationType.FV)),
                    ["fvd-generator"] = () => new FvdFastSpringContextualCommerceLinkGenerator("US", null, production),
                    ["cart-generator"] = () => new ShoppingCartLinkGenerator("US", null, new ShoppingCartUriProvider(production), cartData),
                    ["paypal-generator"] = () => new PayPalLinkGenerator(null, production, null, null, "en-US"),
                    ["paddle-generator"] = () => new PaddleLinkGenerator("US", null, production, null, null, null),
                };
                // Generators are checked before payments. For these kinds Enum.Parse is
                // case-sensitive, so "megapackeverywhereunlimited" throws ArgumentException where
                // "MegaPackEverywhereUnlimited" works.
                if (generators.ContainsKey(args[0]))
                {
                    var offer = new Offer(price, (Products)Enum.Parse(typeof(Products), args[1]), PackType.Mega, OfferType.Unlimited);
                    // Each run creates a new Guid for the PaymentInfo, so two runs with the same
                    // arguments pass different PaymentInfo values.
                    Console.WriteLine(generators[args[0]]().GenerateLinkFor(new PaymentInfo(Guid.NewGuid(), offer)));
                    return;
                }
                if (!payments.ContainsKey(args[0]))
                {
                    // Reached only when the kind is in neither table; the listing shows the
                    // payment kinds first, then the generator kinds.
                    Console.WriteLine("kinds: " + string.Join(", ", payments.Keys.Concat(generators.Keys)));
                    return;
                }
                var payment = payments[args[0]]();
                // The session guid is set after construction and before GenerateLink, a new one on
                // each run.
                payment.SetPaymentSessionGuid(Guid.NewGuid());
                Console.WriteLine(payment.GenerateLink());
            };
        }
    }
}

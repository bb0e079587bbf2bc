using System;
using System.Collections.Generic;
using System.Globalization;
using Common;
using Common.Tools;
using Monetization.Payments;
using Monetization.Payments.DefaultPaymentUriProviders;

namespace Examples
{
    public static partial class Program
    {
        static void RegisterPaymentExamples()
        {
            // checkout <kind> <product> <price>: the checkout link of one payment; paypal and paddle ask the
            // stand-in server (stubs/StandInServer) for it
            Commands["checkout"] = args =>
            {
                ServerSuppliedPayPalPayment.UrlBase = StandIn + "api/PaymentUrl?api_version=2&price={0}&country={1}&custom={2}&product_name={3}&currency={4}";
                PaddlePayment.ProductionUri = new Uri(StandIn);
                var price = decimal.Parse(args[2], CultureInfo.InvariantCulture);
                var production = new ProductionEnvironment();
                var fallback = new DefaultUriProvider(new Uri("https://direct.dravoto.com/"));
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
                if (!payments.ContainsKey(args[0]))
                {
                    Console.WriteLine("kinds: " + string.Join(", ", payments.Keys));
                    return;
                }
                var payment = payments[args[0]]();
                payment.SetPaymentSessionGuid(Guid.NewGuid());
                Console.WriteLine(payment.GenerateLink());
            };
        }
    }
}

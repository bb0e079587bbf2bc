// The stand-in's payment URL services (see Program.cs). Each answers, as plain text, the checkout address
// built from the request's values, and keeps the request:
//   GET /api/PaymentUrl?price&country&custom&product_name&currency[&discount_amount][&first_payment_price
//       &first_period_length&first_period_time_unit]   a PayPal checkout address
//   GET /api/v1/PaymentUrl?ProductId&UserCountry&UserLanguage&CustomParameter[&PriceAmount&RecurringPriceAmount]
//                                                      a Paddle checkout address
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Web;

namespace StandInServer
{
    public static partial class Program
    {
        static readonly Dictionary<string, string> PayPalNames = new Dictionary<string, string>
        {
            ["product_name"] = "item_name", ["price"] = "amount", ["currency"] = "currency_code", ["country"] = "country",
            ["custom"] = "custom", ["discount_amount"] = "discount_amount", ["first_payment_price"] = "a1",
            ["first_period_length"] = "p1", ["first_period_time_unit"] = "t1"
        };

        static readonly Dictionary<string, string> PaddleNames = new Dictionary<string, string>
        {
            ["UserCountry"] = "country", ["UserLanguage"] = "language", ["CustomParameter"] = "passthrough",
            ["PriceAmount"] = "price", ["RecurringPriceAmount"] = "recurring_price"
        };

        static bool HandlePayments(HttpListenerContext context)
        {
            var request = context.Request;
            if (request.HttpMethod != "GET")
                return false;
            string address;
            if (request.Url.AbsolutePath == "/api/PaymentUrl")
                address = "https://www.paypal.com/cgi-bin/webscr?cmd=_xclick&" + Rename(request, PayPalNames);
            else if (request.Url.AbsolutePath == "/api/v1/PaymentUrl" && request.QueryString["ProductId"] != null)
                address = $"https://pay.paddle.com/checkout/{HttpUtility.UrlEncode(request.QueryString["ProductId"])}?" + Rename(request, PaddleNames);
            else
                return false;
            Keep("payment url: " + address);
            WriteText(context, 200, "text/plain; charset=utf-8", address);
            return true;
        }

        // The request's values that the checkout takes, under the checkout's names.
        static string Rename(HttpListenerRequest request, Dictionary<string, string> names) =>
            string.Join("&", request.QueryString.AllKeys.Where(names.ContainsKey)
                .Select(key => names[key] + "=" + HttpUtility.UrlEncode(request.QueryString[key])));
    }
}

/*
 * Lists the currencies an offer can be priced in.
 */
using Common.Tools;

namespace Monetization.Payments
{
    public enum Currency
    {
        Usd,
        Euro
    }
}

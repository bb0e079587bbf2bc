/*
 * Lists purchase form origins pinned to explicit values 0 to 2; FromAvi is the default.
 */
namespace Monetization.Payments
{
    public enum PopularFormatsPurchaseFormSource
    {
        FromAvi = 0,
        FromMp4 = 1,
        FromDvd = 2
    }
}

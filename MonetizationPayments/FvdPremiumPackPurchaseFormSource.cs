/*
 * Two possible sources of a purchase form: a popup notification, or unknown.
 */
namespace Monetization.Payments
{
    public enum FvdPremiumPackPurchaseFormSource
    {
        FromPopupNotification,
        Unknown
    }

}

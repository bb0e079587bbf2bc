/*
 * Gives the download insurance add-on its cart title and description; the using inside the
 * namespace makes Monetization resolve to the resource class rather than the root namespace.
 */
namespace Monetization.Services.TextProviders.AdditionalItems
{
    using Monetization.Resources;

    public class DownloadInsuranceServiceTextProvider : IAdditionalItemTextProvider
    {
        public string Title
        {
            get { return Monetization.DownloadInsuranceServiceStripeShoppingCartTitle; }
        }

        public string Description
        {
            get { return Monetization.DownloadInsuranceServiceStripeShoppingCartDescription; }
        }
    }
}

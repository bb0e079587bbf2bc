/*
 * Supplies the technical support add-on's cart title and description; the inner using makes
 * Monetization bind to the resource class instead of the root namespace.
 */
namespace Monetization.Services.TextProviders.AdditionalItems
{
    using Monetization.Resources;

    public class TechnicalSupportTextProvider : IAdditionalItemTextProvider
    {
        public string Title
        {
            get { return Monetization.TechnicalSupportStripeShoppingCartTitle; }
        }

        public string Description
        {
            get { return Monetization.TechnicalSupportStripeShoppingCartDescription; }
        }
    }
}

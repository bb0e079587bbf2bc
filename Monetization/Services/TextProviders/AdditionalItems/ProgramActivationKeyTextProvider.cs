/*
 * Supplies the activation key add-on's cart title and description; because the using sits inside
 * the namespace, Monetization names the resource class, not the root namespace.
 */
namespace Monetization.Services.TextProviders.AdditionalItems
{
    using Monetization.Resources;

    public class ProgramActivationKeyTextProvider : IAdditionalItemTextProvider
    {
        public string Title
        {
            get { return Monetization.ProgramActivationKeyStripeShoppingCartTitle; }
        }

        public string Description
        {
            get { return Monetization.ProgramActivationKeyStripeShoppingCartDescription; }
        }
    }
}

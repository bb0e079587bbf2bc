/*
 * Builds a bundle-selling flow tied to the purchase-form entry point it was opened from.
 */
using Monetization.Payments;

namespace Monetization.Wizards.Mega
{
    public interface IMegaPackSellingWizardFactory
    {
        IMegaPackSellingWizard CreateInstance(MegaPackPurchaseFormSource purchaseFormSource);
    }
}

/*
 * Maps an add-on product to the provider of its shopping cart title and description. The factory
 * returns a new provider on every call. Each provider reads its resources on every property
 * access, so the texts follow the culture that is current when they are read.
 */
using System;
using Monetization.Payments;
using Monetization.Resources;

namespace Monetization.Services.TextProviders.AdditionalItems
{
	public class AdditionalItemTextProviderFactory : IAdditionalItemTextProviderFactory
	{
		public IAdditionalItemTextProvider GetTextProvider(Products product)
		{
			switch (product)
			{
				case Products.ProgramActivationKey: return new ProgramActivationKeyTextProvider();
				case Products.DownloadInsuranceService: return new DownloadInsuranceServiceTextProvider();
				case Products.TechnicalSupport: return new TechnicalSupportTextProvider();
				// Any product other than these three throws ArgumentException; for a value named
				// X, the message reads 'product X is not additional item!'. A new add-on needs its
				// own case here.
				default:
					throw new ArgumentException(string.Format("product {0} is not additional item!", product));
			}
		}
	}

	public class DownloadInsuranceServiceTextProvider : IAdditionalItemTextProvider
	{
		public string Title => Monetization.Resources.Monetization.DownloadInsuranceServiceStripeShoppingCartTitle;

		public string Description => Monetization.Resources.Monetization.DownloadInsuranceServiceStripeShoppingCartDescription;
	}

	public class ProgramActivationKeyTextProvider : IAdditionalItemTextProvider
	{
		public string Title => Monetization.Resources.Monetization.ProgramActivationKeyStripeShoppingCartTitle;

		public string Description => Monetization.Resources.Monetization.ProgramActivationKeyStripeShoppingCartDescription;
	}

	public class TechnicalSupportTextProvider : IAdditionalItemTextProvider
	{
		public string Title => Monetization.Resources.Monetization.TechnicalSupportStripeShoppingCartTitle;

		public string Description => Monetization.Resources.Monetization.TechnicalSupportStripeShoppingCartDescription;
	}
}

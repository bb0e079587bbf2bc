using Monetization.Payments;

namespace Monetization.Services.TextProviders.AdditionalItems
{
	// The shopping cart title and description of an add-on product.
	public interface IAdditionalItemTextProvider
	{
		string Title { get; }
		string Description { get; }
	}

	public interface IAdditionalItemTextProviderFactory
	{
		IAdditionalItemTextProvider GetTextProvider(Products product);
	}
}

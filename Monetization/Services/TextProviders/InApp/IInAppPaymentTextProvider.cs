/*
 * Exposes a single read-only title string for in-app payment text.
 */
namespace Monetization.Services.TextProviders.InApp
{
	public interface IInAppPaymentTextProvider
	{
		string Title { get; }
	}
}

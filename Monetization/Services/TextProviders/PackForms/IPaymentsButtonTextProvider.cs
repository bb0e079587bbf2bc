/*
 * Button captions for PayPal and card payment; PackFormsTextProviderBase implements it.
 */
namespace Monetization.Services.TextProviders.PackForms
{
	public interface IPaymentsButtonTextProvider
	{
		string PayPalButtonText { get; }
		string PayWithCardButtonText { get; }
	}
}

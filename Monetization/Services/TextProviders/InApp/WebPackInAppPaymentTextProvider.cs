/*
 * Gives the in-app payment screen its web pack title from localized resources.
 */
using Monetization.Resources;

namespace Monetization.Services.TextProviders.InApp
{
	public class WebPackInAppPaymentTextProvider : IInAppPaymentTextProvider
	{
		public string Title => Monetization.Resources.Monetization.FVCInstallDravotoVideoConverterWebPack;
	}
}

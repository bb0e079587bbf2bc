/*
 * Always reports the TrialMegaPackEverywhere design to whoever asks for an offer design.
 */
using Monetization.Model;

namespace Monetization.Services.DesignProviders
{
	public class MegaPackEverywhereOfferDesignProvider : IOfferDesignProvider
	{
		public OfferDesign GetOfferDesign()
		{
			return OfferDesign.TrialMegaPackEverywhere;
		}
	}
}

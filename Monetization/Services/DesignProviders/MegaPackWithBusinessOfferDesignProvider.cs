/*
 * Always reports the BusinessOfferButton design; the attribute ties the class to
 * BusinessOffer299SplitTest.
 */
using Monetization.Model;
using SplitTesting;
using SplitTesting.Tests;

namespace Monetization.Services.DesignProviders
{
	[ShouldBeRemovedWithExperiment(typeof (BusinessOffer299SplitTest))]
	public class MegaPackWithBusinessOfferDesignProvider : IOfferDesignProvider
	{
		public OfferDesign GetOfferDesign()
		{
			return OfferDesign.BusinessOfferButton;
		}
	}
}

/*
 * DetermineRateAsync starts finding a rate group; the result comes through RateDetermined with the
 * group string or through RateDeterminationFailed.
 */
namespace Toggling.Experiments.PricesByPayabilityRateExperiment
{
    public interface IPayabilityRateProvider
    {
	    event PayabilityRateEventHandler RateDetermined;
	    event PayabilityRateFailEventHandler RateDeterminationFailed;
	    void DetermineRateAsync();
    }

    public delegate void PayabilityRateEventHandler(string rateGroup);
    public delegate void PayabilityRateFailEventHandler();
}

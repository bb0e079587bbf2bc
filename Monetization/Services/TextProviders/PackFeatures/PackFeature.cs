/*
 * Pairs one benefit line's text with a flag marking it highlighted.
 */
namespace Monetization.Services.TextProviders.PackFeatures
{
    public class PackFeature
    {
        public string FeatureText { get; set; }

        public bool IsHighlighted { get; set; }
    }
}

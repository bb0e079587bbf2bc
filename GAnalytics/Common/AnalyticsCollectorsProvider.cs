/*
 * Holds four collector providers handed in at construction and exposes each under a fixed role:
 * gold pack, parametrized gold pack, custom presets and banned keys. It builds no collectors
 * itself and never calls GetInstance; callers pick a provider and call it. The references are
 * stored as given, null included, and the get-only properties never replace them.
 */
namespace GAnalytics.Common
{
    public class AnalyticsCollectorsProvider
    {
        public AnalyticsCollectorsProvider(IAnalyticsCollectorProvider goldPackAnalyticsCollectorProvider,
            IAnalyticsCollectorProvider goldPackParametrizedCollectorProvider,
            IAnalyticsCollectorProvider customPresetsAnalyticsCollectorProvider,
            IAnalyticsCollectorProvider bannedKeysAnalyticsCollectorProvider)
        {
            GoldPackAnalyticsCollectorProvider = goldPackAnalyticsCollectorProvider;
            GoldPackParametrizedCollectorProvider = goldPackParametrizedCollectorProvider;
            CustomPresetsAnalyticsCollectorProvider = customPresetsAnalyticsCollectorProvider;
            BannedKeysAnalyticsCollectorProvider = bannedKeysAnalyticsCollectorProvider;
        }

        public IAnalyticsCollectorProvider GoldPackAnalyticsCollectorProvider { get; }

        public IAnalyticsCollectorProvider GoldPackParametrizedCollectorProvider { get; }

        public IAnalyticsCollectorProvider CustomPresetsAnalyticsCollectorProvider { get; }

        public IAnalyticsCollectorProvider BannedKeysAnalyticsCollectorProvider { get; }
    }
}

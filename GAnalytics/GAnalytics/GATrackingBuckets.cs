/*
 * Tracking ID constants, one per reporting stream; a collector factory takes one as trackingId,
 * and GAnalyticsCollector sends it together with the client ID on every hit it posts.
 */
namespace GAnalytics.GAnalytics
{
    public static class GATrackingBuckets
    {
        public const string FakeUpdateTrackingID = "YOUR-FAKE-UPDATE-TRACKING-ID";
        public const string RealUpdateTrackingID = "YOUR-REAL-UPDATE-TRACKING-ID";
        public const string FvdPremiumPackTrackingID = "YOUR-FVD-PREMIUM-PACK-TRACKING-ID";
        public const string FvdUseStatTrackingID = "YOUR-FVD-USE-STAT-TRACKING-ID";
        public const string FVCPackTrackingID = "YOUR-FVC-PACK-TRACKING-ID";
        public const string FVCPackBannedKeysTrackingID = "YOUR-FVC-PACK-BANNED-KEYS-TRACKING-ID";
        public const string FACrossTrackingID = "YOUR-FA-CROSS-TRACKING-ID";
        public const string FVDSplitTestTrackingID = "YOUR-FVD-SPLIT-TEST-TRACKING-ID";
        public const string FACTrackingID = "YOUR-FAC-TRACKING-ID";
    }
}

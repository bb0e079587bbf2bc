/*
 * Event category names; GAnalyticsCategorizedCollector takes one in its constructor and puts it on
 * every event hit it sends.
 */
namespace GAnalytics.GAnalytics
{
    public class GATrackingCategories
    {
        public const string PremiumPack = "Premium Pack";
        public const string SpeedOptionPremiumPack = "Speed Option Premium Pack";
        public const string FvdUseStat = "FVD use stat";
        public const string DownloadBanner = "Download banner";
        public const string SuperSalePack = "Super Sale";
        public const string OpenFvd = "Open FVD";
    }
}

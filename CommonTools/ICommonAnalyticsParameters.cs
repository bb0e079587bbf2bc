/*
 * Supplies per-user and per-session values for analytics: identity, cohort day and week, language
 * and location, and app and OS versions.
 */
namespace Common.Tools
{
    public interface ICommonAnalyticsParameters
    {
        string UserId { get; }
        string SessionId { get; }        
        string CohortDay { get; }
        string CohortWeek { get; }
        string Language { get; }        
        string Country { get; }
        string Region { get; }
        string City { get; }
        string AppVersion {get;}        
        string OsVersion { get; }
        string ShortAppName { get; }        
    }
}

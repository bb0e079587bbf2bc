/*
 * Tells callers such as CrashSender whether production or staging applies.
 */
namespace Common.Tools
{
    public interface IEnvironmentProvider
    {
        ApplicationEnvironment GetEnvironment();
    }

    public enum ApplicationEnvironment
    {
        Production,
        Staging
    }
}

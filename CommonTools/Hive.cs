/*
 * Names the registry root that a registry-access object is bound to.
 */
namespace Common.Tools
{
    public enum Hive
    {
        ClassesRoot,
        CurrentUser,
        LocalMachine,
        Users,
        PerformanceData,
        CurrentConfig,
        DynData
    }
}

/*
 * Binds a registry path and hive and opens read-only or writable sessions.
 */
namespace Common.Tools
{
    public interface IRegedit
    {
        string Path { get; }
        Hive Hive { get; }
        IReadonlyRegistrySession OpenReadonlySession();
        IRegistrySession OpenSession();
        bool KeyExists(string path);
    }
}

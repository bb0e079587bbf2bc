namespace Common.Tools.AutonomousRemoteSettings
{
    public interface IAutonomousRemoteSettings
    {
        // The remote settings' JSON.
        string Settings { get; }
    }
}

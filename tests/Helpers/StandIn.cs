using System.IO;

namespace Tests.Helpers
{
    // The stand-in server (stubs/StandInServer), started once in this process on a free port.
    public static class StandIn
    {
        public static readonly string ConfigFile = Path.Combine(Path.GetTempPath(), "telemetry-config-test.json");
        public static readonly string Url = Start();

        static string Start()
        {
            var port = LocalServer.FreePort();
            StandInServer.Program.Start(port, ConfigFile);
            return $"http://127.0.0.1:{port}";
        }
    }
}

using System.Diagnostics;

namespace Tests.Helpers
{
    public static class Ffmpeg
    {
        // Runs Debian's ffmpeg with the arguments given and waits for it.
        public static void Run(string arguments)
        {
            using (var process = Process.Start(new ProcessStartInfo("ffmpeg", "-v error -y " + arguments) { UseShellExecute = false }))
                process.WaitForExit();
        }
    }
}

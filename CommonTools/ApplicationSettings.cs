/*
 * The running program's settings that the payment code reports: its UI culture name, the version it
 * targets and which program it is.
 */
namespace Common
{
    public class ApplicationSettings
    {
        public string Culture { get; set; }
        public string TargetedVersion { get; set; }
        public ApplicationType CurrentApplication { get; set; }
    }
}

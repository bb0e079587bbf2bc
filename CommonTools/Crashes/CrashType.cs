/*
 * Marks whether a crash report was raised automatically or manually.
 */
namespace Common.Tools.Crashes
{
    public enum CrashType
    {
        Auto,
        Manual
    }
}

/*
 * Lists two media formats; Common is 0, so it is the default.
 */
namespace Monetization.Payments
{
    public enum MediaFormat
    {
        Common,
        DVD
    }
}

/*
 * Gives callers of HttpGen read-only access to the shared GlobalInfo settings.
 */
using GlobalSettings;

namespace ValriNo
{
    public interface IHttpGen
    {
        GlobalInfo GlobalInfo { get; }
    }
}

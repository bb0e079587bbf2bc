/*
 * Declares a two-value application enum; by declaration order Fvc is 0 and Fvd is 1.
 */
namespace Analytics.Events.KingLevel
{
    public enum App
    {
        Fvc,
        Fvd
    }
}

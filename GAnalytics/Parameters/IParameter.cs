/*
 * A hit parameter that renders itself as an escaped request string.
 */
namespace GAnalytics.Parameters
{
    public interface IParameter
    {
        string GetEscapedString();
    }
}

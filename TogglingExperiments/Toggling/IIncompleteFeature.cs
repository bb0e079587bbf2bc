/*
 * Exposes whether an incomplete feature is enabled.
 */
namespace Toggling
{
    public interface IIncompleteFeature
    {
        bool IsEnabled { get; }
    }
}

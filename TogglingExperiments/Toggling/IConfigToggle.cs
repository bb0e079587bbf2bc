/*
 * Exposes whether a configuration-driven toggle is enabled.
 */
namespace Toggling
{
    public interface IConfigToggle
    {
        bool IsEnabled { get; }
    }
}

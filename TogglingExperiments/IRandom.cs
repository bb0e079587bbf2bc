/*
 * Returns a random integer given min and max bounds.
 */
namespace Toggling.Experiments
{
    public interface IRandom
    {
        int Next(int min, int max);
    }
}

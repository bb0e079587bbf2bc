/*
 * Reads a toggle's state by creating a new instance of the toggle type and returning its IsEnabled
 * value.
 */
namespace Toggling
{
    public static class Configuration
    {
        public static bool IsEnabled<T>() where T : IConfigToggle, new()
        {
            return new T().IsEnabled;
        }
    }

    public static class IncompleteFeatures
    {
        public static bool IsEnabled<T>() where T : IIncompleteFeature, new()
        {
            return new T().IsEnabled;
        }
    }
}

/*
 * Index 3 with value 42 gives cd3=42, and a null value gives cd3=.
 */
namespace GAnalytics.Parameters.Custom
{
    public class CustomDimension<T> : Parameter
    {
        public CustomDimension(int index, T value)
            : base("cd" + index, value?.ToString())
        {
        }
    }
}

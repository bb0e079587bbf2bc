/*
 * Saves, loads and checks existence of string values by key.
 */
namespace Toggling.Experiments
{
    public interface IVariantStorage
    {
        void Save(string key, string value);
        string Load(string key);
        bool ValueExists(string key);
    }
}

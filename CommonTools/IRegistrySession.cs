/*
 * Extends the read-only session with writes for each readable type except string arrays, plus
 * deleting a value by name.
 */
namespace Common.Tools
{
    public interface IRegistrySession : IReadonlyRegistrySession
    {
        void SetValue(string name, int value);        
        void SetValue(string name, double value);
        void SetValue(string name, long value);
        void SetValue(string name, string value);
        void SetValue(string name, bool value);
        void SetValue(string name, byte[] value);
        void DeleteValue(string name);
    }
}

using System;

namespace Common.Tools.License
{
    // One licence key and the checker's verdict on it.
    public interface ILicense
    {
        string Key { get; }
        bool CanBeUsedOnThisPc { get; }
        bool IsKeyValid();
        bool IsKeyExpired();
        bool IsKeyBlacklisted();
        bool IsKeyActivatedOnAnotherPC();
    }

    // Checks keys; the program hands in the real checker.
    public interface ILicenseChecker
    {
        KeyValidationResult CheckKey(string key, bool online);
        event EventHandler LicenseInvalid;
    }

    // Keeps the key between runs; handed in by the program.
    public interface ILicenseStorage
    {
        string Read();
        void Save(string key);
        void Delete();
    }

    public class KeyValidationResult
    {
        public bool IsKeyValid { get; set; }
        public bool IsKeyExpired { get; set; }
        public bool IsKeyBlackListed { get; set; }
        public bool IsKeyActivatedOnOtherPc { get; set; }
    }
}

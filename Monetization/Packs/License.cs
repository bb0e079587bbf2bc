/*
 * Wraps one license key and the checker's verdict on it. The check runs once in the constructor
 * and every query reads that cached result, so later changes on the checker's side are not seen by
 * this object.
 */
using System.Security;
using Common.Tools;
using Common.Tools.License;

namespace Monetization.Packs
{
    public class License : ILicense
    {
        private readonly KeyValidationResult keyValidationResult;

        public License(ILicenseChecker licenseChecker, string key)
        {
            keyValidationResult = licenseChecker.CheckKey(key, true);
            Key = key;
        }

        public bool IsKeyValid()
        {
            return keyValidationResult.IsKeyValid;
        }

        public bool IsKeyExpired()
        {
            return keyValidationResult.IsKeyExpired;
        }

        public bool IsKeyBlacklisted()
        {
            return keyValidationResult.IsKeyBlackListed;
        }

        public bool IsKeyActivatedOnAnotherPC()
        {
            return keyValidationResult.IsKeyActivatedOnOtherPc;
        }

        public string Key { get; }

        public bool CanBeUsedOnThisPc
        {
            // Usable only when the key is valid and not blacklisted, not activated on another PC
            // and not expired; any single failing flag makes it false.
            get { return IsKeyValid() && !IsKeyBlacklisted() && !IsKeyActivatedOnAnotherPC() && !IsKeyExpired(); }
        }
    }
}

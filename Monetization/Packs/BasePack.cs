/*
 * Holds one pack's license. The constructor loads any stored key, Activate validates a new key and
 * persists it, and IsInstalled reports whether a saved key is usable on this PC. When the checker
 * raises LicenseInvalid, the stored key is deleted.
 */
using System;
using System.Windows;
using Common.Tools.License;
using Monetization.Services;

namespace Monetization.Packs
{
    public class BasePack : IPack
    {
        private ILicense _license;
        private readonly ILicenseStorage _licenseStorage;
        private readonly ILicenseChecker _licenseChecker;
        private bool _licenseSaved = false;

        public BasePack(ILicenseStorage licenseStorage, ILicenseChecker licenseChecker)
        {
            _licenseStorage = licenseStorage;
            _licenseChecker = licenseChecker;
            var key = _licenseStorage.Read();

            // Only a non-empty stored key counts as saved. A License is still built from an empty
            // or missing key, so GetLicense returns an object rather than null.
            if (!string.IsNullOrEmpty(key))
            {
                _licenseSaved = true;
            }
            licenseChecker.LicenseInvalid += OnLicenseInvalid;
            _license = new License(licenseChecker, key);
        }

        private void OnLicenseInvalid(object sender, EventArgs e)
        {
            _licenseStorage.Delete();
        }

        /// <summary>
        /// Throws if the pack is already installed. A key that fails CanBeUsedOnThisPc is dropped
        /// silently: storage, the current license and the Activated event are left untouched.
        /// </summary>
        public void Activate(string key)
        {
            if (IsInstalled)
            {
                throw new InvalidOperationException("Pack already installed");
            }

            var license = new License(_licenseChecker, key);

            if (license.CanBeUsedOnThisPc)
            {
                _licenseStorage.Save(license.Key);
                _license = license;
                _licenseSaved = true;
                Activated?.Invoke(this);
            }
        }

        public bool IsInstalled
        {
            get
            {
                return _license != null && _licenseSaved && _license.CanBeUsedOnThisPc;
            }
        }

        public ILicense GetLicense()
        {
            return _license;
        }

        public event Action<IPack> Activated;
    }
}

/*
 * Pack type whose license loading, activation and install check come unchanged from BasePack.
 */
using Common.Tools.License;
using Monetization.Services;

namespace Monetization.Packs
{
    public class MegaPack : BasePack
    {
        public MegaPack(ILicenseStorage licenseStorage, ILicenseChecker licenseChecker) : base(licenseStorage, licenseChecker)
        {
        }
    }
}

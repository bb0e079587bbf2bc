/*
 * Pack type whose license loading, activation and install check come unchanged from BasePack.
 */
using Common.Tools.License;
using Monetization.Services;

namespace Monetization.Packs
{
    public class SuperSalePack : BasePack
    {
        public SuperSalePack(ILicenseStorage licenseStorage, ILicenseChecker licenseChecker) : base(licenseStorage, licenseChecker)
        {
        }
    }
}

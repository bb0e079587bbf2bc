/*
 * Pack type that takes all license storage, activation and checking from BasePack.
 */
using Common.Tools.License;
using Monetization.Services;

namespace Monetization.Packs
{
    public class MediaAccessPack : BasePack
    {
        public MediaAccessPack(ILicenseStorage licenseStorage, ILicenseChecker licenseChecker) : base(licenseStorage, licenseChecker)
        {
        }
    }
}

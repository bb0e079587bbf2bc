// Stand-in for the licence server's key checker: it refuses every key (not valid), so no pack is
// ever activated through it.
using System;
using Common.Tools.License;

namespace Stubs.License
{
    public class RefusingLicenseChecker : ILicenseChecker
    {
        public KeyValidationResult CheckKey(string key, bool online)
        {
            return new KeyValidationResult { IsKeyValid = false };
        }

        public event EventHandler LicenseInvalid;

        // What the server does when it revokes a key it had accepted.
        public void RaiseLicenseInvalid()
        {
            LicenseInvalid?.Invoke(this, EventArgs.Empty);
        }
    }
}

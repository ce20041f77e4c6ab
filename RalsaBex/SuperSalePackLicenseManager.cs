/*
 * License manager for the super sale pack whose key comes from IOptions.SuperSalePackLicenseKey;
 * it records whether the key checks out in IsLicenseKeyValid but never reports the license as
 * invalid.
 */
using Common.Tools.License;

namespace RalsaBex
{
    public class SuperSalePackLicenseManager : LicenseManagerBase
    {
        private readonly IOptions _options;
        private bool _isInitialized;

        public SuperSalePackLicenseManager(IOptions options, ILicenseChecker separatedLicenseChecker)
            : base(separatedLicenseChecker)
        {
            _options = options;
        }

        public override bool EnsureLicenseIsValid()
        {
            // UpdateLicense is called again on each check until IsLicenseInvalid has run once and
            // set _isInitialized.
            if (!_isInitialized)
            {
                UpdateLicense();
            }

            return IsLicenseKeyValid;
        }

        public override void RemoveLicense()
        {
        }

        protected override string GetLicenseKey()
        {
            return _options.SuperSalePackLicenseKey;
        }

        protected override bool IsLicenseInvalid()
        {
            // The check result is stored here rather than returned.
            IsLicenseKeyValid = LicenseChecker.CheckKey(Key, true).IsKeyValid;

            if (!_isInitialized)
            {
                _isInitialized = true;
            }

            return false; // Always valid
        }

        protected override void UpdateLicenseInternal()
        {
            OnLicenseUpdated();
        }
    }
}

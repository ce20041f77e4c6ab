using System;

namespace Common.Tools.License
{
    /// <summary>
    /// Reads the key, lets the manager check it and tells when the licence was updated.
    /// </summary>
    public abstract class LicenseManagerBase
    {
        protected LicenseManagerBase(ILicenseChecker licenseChecker)
        {
            LicenseChecker = licenseChecker;
        }

        public event EventHandler LicenseUpdated;

        protected ILicenseChecker LicenseChecker { get; }

        protected string Key { get; private set; }

        public bool IsLicenseKeyValid { get; protected set; }

        public abstract bool EnsureLicenseIsValid();

        public abstract void RemoveLicense();

        protected abstract string GetLicenseKey();

        /// <summary>
        /// True when the manager found the licence invalid and has already cleaned up and told.
        /// </summary>
        protected abstract bool IsLicenseInvalid();

        protected abstract void UpdateLicenseInternal();

        public void UpdateLicense()
        {
            Key = GetLicenseKey();
            if (IsLicenseInvalid())
            {
                return;
            }
            UpdateLicenseInternal();
        }

        protected void OnLicenseUpdated()
        {
            LicenseUpdated?.Invoke(this, EventArgs.Empty);
        }
    }
}

/*
 * Keeps the premium pack flag in the options in step with whether the stored license key is valid.
 * IsLicenseInvalid asks the base class's license checker for the key's validity and sets the
 * initialized flag that EnsureLicenseIsValid tests before calling UpdateLicense. A blacklisted
 * key, or one activated on another machine, turns the pack off and overwrites the stored key.
 * UpdateLicenseInternal sends a statistics message when a valid pack goes invalid, and runs the
 * activation callback while the key is valid.
 */
using System;
using Common.Statistics;
using Common.Tools;
using Common.Tools.License;

namespace RalsaBex
{
    public class PremiumPackLicenseManager : LicenseManagerBase
    {
        #region Members

        private readonly IOptions _options;
        private readonly IStatisticsCollector _statisticsCollector;
        private readonly Action _onPremiumPackActivatedAction;
        /// <summary>
        /// Set only in IsLicenseInvalid, so until that runs, each EnsureLicenseIsValid call
        /// triggers UpdateLicense again.
        /// </summary>
        private bool _isInitialized;

        #endregion

        #region Construction

        public PremiumPackLicenseManager(IOptions options, ILicenseChecker licenseChecker,
            IStatisticsCollector statisticsCollector, Action onPremiumPackActivatedAction) : base(licenseChecker)
        {
            _options = options;
            _statisticsCollector = statisticsCollector;
            _onPremiumPackActivatedAction = onPremiumPackActivatedAction;
        }

        #endregion

        #region Overrides

        public override bool EnsureLicenseIsValid()
        {
            if (!_isInitialized)
            {
                UpdateLicense();
            }

            return IsLicenseKeyValid;
        }

        public override void RemoveLicense()
        {
            try
            {
                // Replaces the key with a random 32-character uppercase hex string, so the old key
                // is lost; any exception here or in the write is swallowed.
                _options.LicenseKey = Guid.NewGuid().ToString("N").ToUpper();
                _options.WriteToRegistry();
            }
            catch
            {
            }
        }

        protected override string GetLicenseKey()
        {
            return _options.LicenseKey;
        }

        protected override bool IsLicenseInvalid()
        {
            KeyValidationResult result = LicenseChecker.CheckKey(Key, true);
            IsLicenseKeyValid = result.IsKeyValid;

            if (!_isInitialized)
            {
                _isInitialized = true;
            }

            // Only these two cases report the license invalid; a key that merely fails validation
            // returns false and leaves the stored key untouched.
            if (result.IsKeyBlackListed || result.IsKeyActivatedOnOtherPc)
            {
                _options.PremiumPackActivated = false;

                RemoveLicense();
                OnLicenseUpdated();
                return true;
            }

            return false;
        }

        protected override void UpdateLicenseInternal()
        {
            OnLicenseUpdated();

            // Runs before the flag is overwritten below, so the message is sent only when the pack
            // was on and the key has just turned invalid.
            if (_options.PremiumPackActivated && !IsLicenseKeyValid)
            {
                _statisticsCollector.SendMessage();
            }
            _options.PremiumPackActivated = IsLicenseKeyValid;

            if (_options.PremiumPackActivated)
            {
                // Runs on every update while the key is valid, not only when the pack first turns
                // on.
                _onPremiumPackActivatedAction.Invoke();
            }
        }

        #endregion
    }
}

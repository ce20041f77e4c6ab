/*
 * Holds the user settings and persists them under a per-user registry key. Construction logs the
 * OS version, makes sure a GUID value exists in the key, then loads every setting, and
 * WriteToRegistry stores them back, also from the finalizer. License keys and the premium flag
 * pass through DataProtection encoding, while counters, culture and environment name are stored as
 * plain values.
 */
using System;
using System.Globalization;
using System.ComponentModel;
using Common;
using Common.Models;
using Common.Tools;
using Common.Tools.License;
using NLog;

namespace RalsaBex.Models
{
    public class Options : IOptions, INotifyPropertyChanged
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Static, so every Options instance shares it, and each constructor replaces it with a new
        /// Regedit for the same key.
        /// </summary>
        private static IRegedit _regedit;

        private const string PremiumPackAlreadyShownTimesString = "PremiumPackAlreadyShownTimes";
        private const string SuperSalePackAlreadyShownTimesString = "SuperSalePackAlreadyShownTimes";
        private const string LicenseKeyString = "LicenseKey";
        private const string CultureString = "Culture";
        private const string PremiumPackActivatedString = "PremiumPackActivated";
        private const string SuperSalePackLicenseKeyString = "SuperSalePackLicenseKey";
        private const string EnvironmentNameString = "EnvironmentName";

        private const string EnUsString = "en-US";
        
        public string LicenseKey { get; set; }
        public string EnvironmentName { get; set; }
        public ILicenseChecker PremiumPackLicenseChecker { get; private set; }
        public int PremiumPackAlreadyShownTimes { get; set; }
        public int SuperSalePackAlreadyShownTimes { get; set; }
        public string SuperSalePackLicenseKey { get; set; }
        public string UserCulture { get; set; }
        public CultureInfo CultureInfo { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        public static Options Instance { get; set; }

        public Options()
        {
            try
            {
                _logger.Info("OSVersion " + Environment.OSVersion + " OSVersion");
            }
            catch (Exception)
            {
            }

            _regedit = new Regedit(Hive.HKCU, ConstantPaths.WorkDownloaderRegistryKey);
            try
            {
                _logger.Info("Reading registry started");
                using (var session = _regedit.OpenSession())
                {
                    // Reads the stored GUID, or a fresh one when absent, and writes it back so the
                    // first run's value persists for later runs.
                    var guid = session.GetValue("GUID", Guid.NewGuid().ToString());
                    session.SetValue("GUID", guid);
                    _logger.Info("UserGUID " + guid + " UserGUID");
                }

                _logger.Info("Reading registry ended");
            }
            catch (Exception ex)
            {
                _logger.Warn("Exception occured when working with registry " + ex);
            }

            // Unlike the GUID step, reading is not wrapped in a try, so a registry failure here
            // escapes the constructor.
            this.ReadFromRegistry();
        }

        ~Options()
        {
            this.WriteToRegistry();
        }

        /// <summary>
        /// Backing field for PremiumPackActivated; the setter raises PropertyChanged on every
        /// assignment, even when the value does not change.
        /// </summary>
        private bool _premiumPackActivated;

        public bool PremiumPackActivated
        {
            get { return _premiumPackActivated; }
            set
            {
                _premiumPackActivated = value;
                // The constant equals the property name, which PremiumPackActivationNotifier
                // compares against nameof(IOptions.PremiumPackActivated).
                OnPropertyChanged(PremiumPackActivatedString);
            }
        }

        public void WriteToRegistry()
        {
            // Any exception is logged as a warning and swallowed, so callers such as the finalizer
            // never see write failures.
            try
            {
                _logger.Info("Writing registry started");
                using (var session = _regedit.OpenSession())
                {
                    session.SetValue(PremiumPackAlreadyShownTimesString, this.PremiumPackAlreadyShownTimes);
                    session.SetValue(SuperSalePackAlreadyShownTimesString, this.SuperSalePackAlreadyShownTimes);
                    // Blank keys are skipped, so clearing a key in memory leaves the previously
                    // stored value in place.
                    if (!string.IsNullOrWhiteSpace(this.LicenseKey))
                    {
                        session.SetValue(LicenseKeyString, DataProtection.EncodeString(this.LicenseKey));
                    }
                    if (!string.IsNullOrWhiteSpace(this.SuperSalePackLicenseKey))
                    {
                        session.SetValue(SuperSalePackLicenseKeyString, DataProtection.EncodeString(this.SuperSalePackLicenseKey));
                    }
                    // Culture is saved only when a user culture is set and differs from the
                    // current CultureInfo name, e.g. UserCulture "de-DE" with CultureInfo "en-US".
                    if (!string.IsNullOrWhiteSpace(this.UserCulture) && this.CultureInfo.Name != this.UserCulture)
                    {
                        session.SetValue(CultureString, this.UserCulture);
                    }

                    // Stored as encoded bool.ToString() text, "True" or "False", which bool.Parse
                    // reads back regardless of case.
                    session.SetValue(PremiumPackActivatedString,
                        DataProtection.EncodeString(this.PremiumPackActivated.ToString()));

                    if (!string.IsNullOrWhiteSpace(EnvironmentName))
                    {
                        session.SetValue(EnvironmentNameString, EnvironmentName);
                    }
                }

                _logger.Info("Writing registry ended");
            }
            catch (Exception ex)
            {
                _logger.Warn("Exception occured when writing to registry: " + ex);
            }
        }

        private void ReadFromRegistry()
        {
            _logger.Info("Reading registry started");
            using (var session = _regedit.OpenReadonlySession())
            {
                // Missing values fall back to defaults: empty keys, zero counters and an empty
                // environment name, which EnvironmentProviderFVD treats as Production.
                this.LicenseKey = DataProtection.DecodeString(session.GetValue(LicenseKeyString, string.Empty), false);
                this.SuperSalePackLicenseKey = DataProtection.DecodeString(session.GetValue(SuperSalePackLicenseKeyString, string.Empty), false);
                // Setting the property raises PropertyChanged, but no handler can be attached yet
                // because this runs only from the constructor.
                this.PremiumPackActivated = GetPremiumPackActivatedKey();
                this.PremiumPackAlreadyShownTimes = session.GetValue(PremiumPackAlreadyShownTimesString, 0);
                this.SuperSalePackAlreadyShownTimes = session.GetValue(SuperSalePackAlreadyShownTimesString, 0);
                this.EnvironmentName = session.GetValue(EnvironmentNameString, string.Empty);

                // An unknown or invalid stored culture name makes the CultureInfo constructor
                // throw, and the catch falls back to en-US.
                try
                {
                    this.CultureInfo = new CultureInfo(session.GetValue(CultureString, EnUsString));
                }
                catch (Exception)
                {
                    this.CultureInfo = new CultureInfo(EnUsString);
                }
            }

            _logger.Info("Reading registry ended");
        }

        private bool GetPremiumPackActivatedKey()
        {
            // The default is the encoded form of "false", so a missing value decodes to "false"
            // and parses to false.
            var falseString = DataProtection.EncodeString("false");
            using (var session = _regedit.OpenReadonlySession())
            {
                return bool.Parse(DataProtection.DecodeString(session.GetValue(PremiumPackActivatedString, falseString), false));
            }
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            var handler = this.PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

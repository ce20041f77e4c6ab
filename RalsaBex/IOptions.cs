/*
 * Contract for persisted user settings (culture, license keys, environment name, premium
 * activation) on top of the super sale pack options; WriteToRegistry saves them.
 */
using System.Globalization;
using Common.Models;
using Common.Tools.License;

namespace RalsaBex
{
    public interface IOptions : IFvdSuperSalePackOptions
    {
        CultureInfo CultureInfo { get; set; }
        string LicenseKey { get; set; }
        string EnvironmentName { get; set; }
        bool PremiumPackActivated { get; set; }
        string SuperSalePackLicenseKey { get; set; }
        ILicenseChecker PremiumPackLicenseChecker { get; }

        void WriteToRegistry();
    }
}

/*
 * Origins for premium-pack events; Help is 0 and each later member is one higher.
 */
namespace Analytics.Events.FVD
{
    public enum PremiumPackEventOrigin
    {
        Help,
        Download,
        MainPageBanner,
        DownloadFasterBanner,
        SelectSpeed,
        SelectPremiumConversionFormat
    }
}

/*
 * Contract for the premium pack sale flow: callers push triggers through Fire, and the
 * implementation answers with plain EventHandler events. The events report where a purchase form
 * was shown, which register-now button was pressed and which payment option was chosen in each
 * two-price window. They carry no data beyond the sender, so subscribers learn only which step
 * happened.
 */
using System;

namespace RalsaBex
{
    public interface IPremiumPackSaleStateMachine
    {
        /// <summary>
        /// Takes the trigger enum nested in PremiumPackSaleStateMachine, so the interface depends
        /// on that concrete type.
        /// </summary>
        void Fire(PremiumPackSaleStateMachine.Trigger trigger);
        event EventHandler PurchaseFormShownOnMainPageBanner;
        event EventHandler PremiumPackPurchaseFormShownOnHelp;
        event EventHandler RemoveBrandingPurchaseFormShownOnHelp;
        event EventHandler RemoveBrandingPurchaseFormShownOnPopup;
        event EventHandler RemoveBrandingPurchaseFormShownOnPlate;
        event EventHandler PurchaseFormShownOnDownload;
        event EventHandler PurchaseFormShownOnDownloadFasterBanner;
        event EventHandler PurchaseFormShownOnSelectSpeed;
        event EventHandler PurchaseFormShownOnSelectPremiumConversionFormat;
        event EventHandler PurchaseFormShownAfterClickOnVideoDurationConstraintView;

        event EventHandler RegisterNowButtonClickedOnPremiumTrialPurchaseWindow;
        event EventHandler RegisterNowButtonClickedOnRemoveBrandingTrialPurchaseWindow;

        /// <summary>
        /// Each two-price group has four events, one per payment method (PayPal or card) and plan
        /// (one year or unlimited).
        /// </summary>
        event EventHandler PayPalOneYearClickedOnTwoPricesWindow;
        event EventHandler CardOneYearClickedOnTwoPricesWindow;
        event EventHandler PayPalUnlimitedClickedOnTwoPricesWindow;
        event EventHandler CardUnlimitedClickedOnTwoPricesWindow;

        event EventHandler PayPalOneYearClickedOnRemoveBrandingTwoPricesWindow;
        event EventHandler CardOneYearClickedOnRemoveBrandingTwoPricesWindow;
        event EventHandler PayPalUnlimitedClickedOnRemoveBrandingTwoPricesWindow;
        event EventHandler CardUnlimitedClickedOnRemoveBrandingTwoPricesWindow;

        /// <summary>
        /// The same four combinations repeat for windows opened from conversion and, below, from
        /// the download-faster banner.
        /// </summary>
        event EventHandler PayPalOneYearClickedOnTwoPricesWindowFromConvertion;
        event EventHandler CardOneYearClickedOnTwoPricesWindowFromConvertion;
        event EventHandler PayPalUnlimitedClickedOnTwoPricesWindowFromConvertion;
        event EventHandler CardUnlimitedClickedOnTwoPricesWindowFromConvertion;

        event EventHandler PayPalOneYearClickedOnTwoPricesWindowFromDownloadFasterBanner;
        event EventHandler CardOneYearClickedOnTwoPricesWindowFromDownloadFasterBanner;
        event EventHandler PayPalUnlimitedClickedOnTwoPricesWindowFromDownloadFasterBanner;
        event EventHandler CardUnlimitedClickedOnTwoPricesWindowFromDownloadFasterBanner;
    }
}

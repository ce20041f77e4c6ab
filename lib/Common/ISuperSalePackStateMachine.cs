/*
 * The enum lists the inputs a super sale pack funnel takes through Fire. The interface's four
 * events are how listeners learn which funnel step was reached.
 */
using System;

namespace Common
{
    public enum SuperSalePackStateMachineTrigger
    {
        SuperSaleBannerOnMainWindowShown,
        BannerOnMainPageClicked,
        PurchaseFormOnMainPageBannerShown,
        PayPalClicked,
        CardClicked,
        MainWindowShown
    }

    public interface ISuperSalePackStateMachine
    {
        void Fire(SuperSalePackStateMachineTrigger trigger);

        event EventHandler SuperSaleBannerOnMainWindowShown;
        event EventHandler PurchaseFormShownOnMainPageBanner;
        event EventHandler PayPalClickedOnSuperSaleWindow;
        event EventHandler CardClickedOnSuperSaleWindow;
    }
}

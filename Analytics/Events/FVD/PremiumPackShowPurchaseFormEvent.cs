/*
 * Origin-only event whose data all comes from PremiumPackEventWithOrigin.
 */
namespace Analytics.Events.FVD
{
    public class PremiumPackShowPurchaseFormEvent : PremiumPackEventWithOrigin
    {
        public PremiumPackShowPurchaseFormEvent(PremiumPackEventOrigin eventOrigin) : base(eventOrigin)
        {
        }
    }
}

/*
 * Carries its origin as a free-form string, unlike the enum used by the premium-pack events.
 */
namespace Analytics.Events.FVD
{
    public class RemoveBrandingShowPurchaseFormEvent: IEvent
    {
        public RemoveBrandingShowPurchaseFormEvent(string eventOrigin)
        {
            EventOrigin = eventOrigin;
        }

        public string EventOrigin { get; }
    }
}

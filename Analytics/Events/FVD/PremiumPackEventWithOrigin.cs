/*
 * Base event carrying a PremiumPackEventOrigin. It is not abstract, so it can also be raised
 * directly.
 */
namespace Analytics.Events.FVD
{
    public class PremiumPackEventWithOrigin : IEvent
    {
        public PremiumPackEventWithOrigin(PremiumPackEventOrigin eventOrigin)
        {
            EventOrigin = eventOrigin;
        }

        public PremiumPackEventOrigin EventOrigin { get; }
    }
}

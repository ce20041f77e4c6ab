/*
 * Once-time-handled event. Without an argument LastSessionId stays at default(Guid); otherwise it
 * holds the given wizard session Guid.
 */
using System;

namespace Analytics.Events.FVC
{
    public class GoldPackShowPurchaseFromAdsEvent: IEvent, IOnceTimeHandledEvent
    {
        public GoldPackShowPurchaseFromAdsEvent()
        {
        }
        public GoldPackShowPurchaseFromAdsEvent(Guid wizardSessionId)
        {
            LastSessionId = wizardSessionId;
        }

        public Guid LastSessionId { get; }
    }
}

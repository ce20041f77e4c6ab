/*
 * Once-time-handled event. LastSessionId is either default(Guid) or the wizard session Guid handed
 * to the second constructor.
 */
using System;

namespace Analytics.Events.FVC
{
    public class GoldPackShowPurchaseFromMenuEvent: IEvent, IOnceTimeHandledEvent
    {
        public GoldPackShowPurchaseFromMenuEvent()
        {
        }

        public GoldPackShowPurchaseFromMenuEvent(Guid wizardSessionId)
        {
            LastSessionId = wizardSessionId;
        }
        public Guid LastSessionId { get; }
    }
}

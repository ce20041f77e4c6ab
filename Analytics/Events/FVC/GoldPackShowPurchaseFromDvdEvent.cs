/*
 * Once-time-handled event. The empty constructor keeps LastSessionId at default(Guid), and the
 * other sets it to the given wizard session Guid.
 */
using System;

namespace Analytics.Events.FVC
{
    public class GoldPackShowPurchaseFromDvdEvent : IEvent, IOnceTimeHandledEvent
    {
        public GoldPackShowPurchaseFromDvdEvent()
        {
            
        }
        public GoldPackShowPurchaseFromDvdEvent(Guid wizardSessionId)
        {
            LastSessionId = wizardSessionId;
        }
        public Guid LastSessionId { get; }
    }
}

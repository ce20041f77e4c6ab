/*
 * Once-time-handled event. The parameterless constructor leaves LastSessionId at default(Guid),
 * and the other constructor stores the wizard session Guid.
 */
using System;

namespace Analytics.Events.FVC
{
    public class GoldPackShowPurchaseEvent : IEvent, IOnceTimeHandledEvent
    {
        public GoldPackShowPurchaseEvent()
        {
            
        }
        public GoldPackShowPurchaseEvent(Guid wizardSessionId)
        {
            LastSessionId = wizardSessionId;
        }

        public Guid LastSessionId { get; }
    }
}

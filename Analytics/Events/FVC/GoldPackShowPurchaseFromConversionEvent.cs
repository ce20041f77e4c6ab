/*
 * Once-time-handled event with two constructors. One leaves LastSessionId at default(Guid), and
 * the other stores the supplied wizard session Guid.
 */
using System;

namespace Analytics.Events.FVC
{
    public class GoldPackShowPurchaseFromConversionEvent: IEvent, IOnceTimeHandledEvent
    {
        public GoldPackShowPurchaseFromConversionEvent()
        {
        }
        public GoldPackShowPurchaseFromConversionEvent(Guid wizardSessionId)
        {
            LastSessionId = wizardSessionId;
        }

        public Guid LastSessionId { get; }
    }
}

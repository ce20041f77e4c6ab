/*
 * Once-time-handled event. LastSessionId is default(Guid) when the parameterless constructor is
 * used, or the wizard session Guid passed in otherwise.
 */
using System;

namespace Analytics.Events.FVC
{
    public class GoldPackShowPurchaseFromCustomWatermarkEvent : IEvent, IOnceTimeHandledEvent
    {
        public GoldPackShowPurchaseFromCustomWatermarkEvent()
        {
        }

        public GoldPackShowPurchaseFromCustomWatermarkEvent(Guid wizardSessionId)
        {
            LastSessionId = wizardSessionId;
        }
        public Guid LastSessionId { get; }
    }
}

/*
 * Once-time-handled event whose LastSessionId is the wizard session Guid passed to the
 * constructor.
 */
using System;

namespace Analytics.Events.FVC
{
    public class GiraffeGoldPackShowFormEvent: IEvent, IOnceTimeHandledEvent
    {
        public GiraffeGoldPackShowFormEvent(Guid wizardSessionId)
        {
            LastSessionId = wizardSessionId;
        }

        public Guid LastSessionId { get; }
    }
}

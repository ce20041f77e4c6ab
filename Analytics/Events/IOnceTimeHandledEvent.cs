/*
 * Exposes a LastSessionId Guid and is implemented by the GoldPack show-purchase events.
 */
using System;

namespace Analytics.Events
{
    public interface IOnceTimeHandledEvent
    {
        Guid LastSessionId { get; }
    }
}

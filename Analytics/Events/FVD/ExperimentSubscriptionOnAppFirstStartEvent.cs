/*
 * Immutable event holding one experiment variant string that is fixed at construction.
 */
namespace Analytics.Events.FVD
{
    public class ExperimentSubscriptionOnAppFirstStartEvent : IEvent
    {
        public string Variant { get; }

        public ExperimentSubscriptionOnAppFirstStartEvent(string variant)
        {
            Variant = variant;
        }
    }
}

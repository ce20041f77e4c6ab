/*
 * Immutable event carrying an experiment variant string, set once in the constructor.
 */
namespace Analytics.Events.FVD
{
    public class ExperimentDecelerationOnAppFirstStartEvent : IEvent
    {
        public string Variant { get; }
        public ExperimentDecelerationOnAppFirstStartEvent(string variant)
        {
            Variant = variant;
        }
    }
}

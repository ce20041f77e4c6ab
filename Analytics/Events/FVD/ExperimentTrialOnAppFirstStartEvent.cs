/*
 * Immutable event carrying an experiment variant string given at construction.
 */
namespace Analytics.Events.FVD
{
    public class ExperimentTrialOnAppFirstStartEvent : IEvent
    {
        public string Variant { get; }

        public ExperimentTrialOnAppFirstStartEvent(string variant)
        {
            Variant = variant;
        }
    }
}

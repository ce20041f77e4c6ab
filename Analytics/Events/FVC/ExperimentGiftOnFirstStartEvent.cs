/*
 * Immutable event carrying one experiment variant string, fixed when constructed.
 */
namespace Analytics.Events.FVC
{
    public class ExperimentGiftOnFirstStartEvent: IEvent
    {
        public ExperimentGiftOnFirstStartEvent(string variant)
        {
            Variant = variant;
        }

        public string Variant { get; }
    }
}

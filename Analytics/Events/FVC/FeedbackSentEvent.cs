/*
 * Immutable event carrying an integer rate, which is not checked against any range.
 */
namespace Analytics.Events.FVC
{
    public class FeedbackSentEvent: IEvent
    {
        public FeedbackSentEvent(int rate)
        {
            Rate = rate;
        }
        public int Rate { get; }
    }
}

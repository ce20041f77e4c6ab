/*
 * Immutable event carrying a download count; any int, including negatives, is accepted.
 */
namespace Analytics.Events.FVD
{
    public class MaxDownloadsCountAtSameTimeEvent : IEvent
    {
        public int Count { get; }

        public MaxDownloadsCountAtSameTimeEvent(int count)
        {
            Count = count;
        }
    }
}

/*
 * Immutable event holding a source string given at construction.
 */
namespace Analytics.Events.FVD
{
    public class TrialShowBannerEvent : IEvent
    {
        public TrialShowBannerEvent(string source)
        {
            Source = source;
        }
        public string Source { get; }
    }
}

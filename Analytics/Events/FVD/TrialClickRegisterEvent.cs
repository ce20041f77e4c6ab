/*
 * Immutable event carrying a source string that cannot change after construction.
 */
namespace Analytics.Events.FVD
{
    public class TrialClickRegisterEvent : IEvent
    {
        public TrialClickRegisterEvent(string source)
        {
            Source = source;
        }
        public string Source { get; }
    }
}

/*
 * Immutable event carrying a message string supplied at construction.
 */
namespace Analytics.Events.FVC
{
    public class CrashSessionEvent : IEvent
    {
        public CrashSessionEvent(string message)
        {
            Message = message;
        }
        public string Message { get; }
    }
}

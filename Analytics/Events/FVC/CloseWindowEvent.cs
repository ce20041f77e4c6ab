/*
 * Immutable event carrying a window name given at construction.
 */
namespace Analytics.Events.FVC
{
    public class CloseWindowEvent : IEvent
    {
        public CloseWindowEvent(string name)
        {
            Name = name;
        }
        public string Name { get; }
    }
}

/*
 * Immutable event carrying a window name, set once in the constructor.
 */
namespace Analytics.Events.FVC
{
    public class OpenWindowEvent: IEvent
    {
        public OpenWindowEvent(string name)
        {
            Name = name;
        }
        public string Name { get; }
    }
}

namespace Analytics
{
    /// <summary>
    /// Marker for everything that can be handed to the analytics.
    /// </summary>
    public interface IEvent
    {
    }

    public interface IAnalytics
    {
        /// <summary>
        /// Takes in one event of any type.
        /// </summary>
        void HandleEvent(IEvent e);
    }
    public interface IAnalyticsSender
    {
        /// <summary>
        /// Returns whether this sender handled the event.
        /// </summary>
        bool Send(IEvent @event);
    }
}

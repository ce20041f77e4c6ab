using System.Collections.Generic;

namespace Analytics
{
    /// <summary>
    /// Hands every event to each of its senders; a sender ignores the events it does not know,
    /// and one event can be for several senders.
    /// </summary>
    public class CompositeAnalytics : IAnalytics
    {
        private readonly IEnumerable<IAnalyticsSender> _senders;

        public CompositeAnalytics(IEnumerable<IAnalyticsSender> senders)
        {
            _senders = senders;
        }

        public void HandleEvent(IEvent e)
        {
            foreach (var sender in _senders)
            {
                sender.Send(e);
            }
        }
    }
}

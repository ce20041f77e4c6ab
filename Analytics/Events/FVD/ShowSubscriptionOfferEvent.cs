/*
 * Immutable event holding a pack name string that is fixed once constructed.
 */
namespace Analytics.Events.FVD
{
    public class ShowSubscriptionOfferEvent : IEvent
    {
        public ShowSubscriptionOfferEvent(string packName)
        {
            PackName = packName;
        }

        public string PackName { get; }
    }
}

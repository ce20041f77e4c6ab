/*
 * Holds no data; its runtime type alone tells it apart.
 */
namespace Analytics.Events.ProductUpdater
{
    public class CloseGiftPopupByCrossEvent : IEvent
    {
        
    }
}

/*
 * Holds no data; only its type tells it apart.
 */
namespace Analytics.Events.FVC
{
    public class CustomWatermarkShowBannerEvent : IEvent
    {
        
    }
}

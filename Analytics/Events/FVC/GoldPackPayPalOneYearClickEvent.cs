/*
 * Click event whose only data is the flag from CustomWatermarkTaggedEvent.
 */
namespace Analytics.Events.FVC
{
    public class GoldPackPayPalOneYearClickEvent: CustomWatermarkTaggedEvent
    {
        public GoldPackPayPalOneYearClickEvent(bool isCustomWatermark) : base(isCustomWatermark)
        {
        }
    }
}

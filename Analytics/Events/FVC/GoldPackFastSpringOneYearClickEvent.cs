/*
 * Click event whose only data is the inherited custom-watermark flag.
 */
namespace Analytics.Events.FVC
{
    public class GoldPackFastSpringOneYearClickEvent: CustomWatermarkTaggedEvent
    {
        public GoldPackFastSpringOneYearClickEvent(bool isCustomWatermark) : base(isCustomWatermark)
        {
        }
    }
}

/*
 * Click event carrying nothing beyond the inherited custom-watermark flag.
 */
namespace Analytics.Events.FVC
{
    public class GoldPackFastSpringUnlimitedClickEvent : CustomWatermarkTaggedEvent
    {
        public GoldPackFastSpringUnlimitedClickEvent(bool isCustomWatermark) : base(isCustomWatermark)
        {
        }
    }
}

/*
 * Click event carrying only the custom-watermark flag set through the base constructor.
 */
namespace Analytics.Events.FVC
{
    public class GoldPackPayPalUnlimitedClickEvent: CustomWatermarkTaggedEvent
    {
        public GoldPackPayPalUnlimitedClickEvent(bool isCustomWatermark) : base(isCustomWatermark)
        {
        }
    }
}

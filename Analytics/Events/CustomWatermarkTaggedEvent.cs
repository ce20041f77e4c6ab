/*
 * Base class that gives derived events an immutable IsCustomWatermark flag set by their
 * constructors.
 */
namespace Analytics.Events
{
    public abstract class CustomWatermarkTaggedEvent: IEvent
    {
        public bool IsCustomWatermark { get; }
        protected CustomWatermarkTaggedEvent(bool isCustomWatermark)
        {
            IsCustomWatermark = isCustomWatermark;
        }
    }
}

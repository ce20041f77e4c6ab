namespace Analytics.Events.FVC
{
    /// <summary>
    /// The description object is serialized as-is by the Dravoto sender.
    /// </summary>
    public class ConvertWithFileEvent : IEvent
    {
        public ConvertWithFileEvent(object mediaDescription)
        {
            MediaDescription = mediaDescription;
        }

        public object MediaDescription { get; }
    }
}

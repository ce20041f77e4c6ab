namespace Analytics.Events.FVC
{
    /// <summary>
    /// The Dravoto sender sends this as "open_with".
    /// </summary>
    public class OpenWithFileEvent : IEvent
    {
        public OpenWithFileEvent(object mediaDescription)
        {
            MediaDescription = mediaDescription;
        }

        public object MediaDescription { get; }
    }
}

namespace Analytics.Events.FVD
{
    /// <summary>
    /// The Dravoto sender posts this URL as the event description.
    /// </summary>
    public class PasteUrlEvent : IEvent
    {
        public PasteUrlEvent(string url)
        {
            Url = url;
        }

        public string Url { get; }
    }
}

/*
 * Immutable event pairing an error URL with an error message. Both are plain strings set once in
 * the constructor.
 */
namespace Analytics.Events.FVD
{
    public class YoutubeParsingFailedEvent : IEvent
    {
        public YoutubeParsingFailedEvent(string errorUrl, string errorMessage)
        {
            ErrorUrl = errorUrl;
            ErrorMessage = errorMessage;
        }

        public string ErrorUrl { get; }
        public string ErrorMessage { get; }
    }
}

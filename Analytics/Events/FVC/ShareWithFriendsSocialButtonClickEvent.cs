/*
 * Immutable event carrying a social network name as a free-form string.
 */
namespace Analytics.Events.FVC
{
    public class ShareWithFriendsSocialButtonClickEvent: IEvent
    {
        public ShareWithFriendsSocialButtonClickEvent(string socialNetwork)
        {
            SocialNetwork = socialNetwork;
        }

        public string SocialNetwork { get; }
    }
}

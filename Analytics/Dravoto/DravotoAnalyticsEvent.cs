/*
 * Carries a user id, an event type and a free-form description, and serializes them to JSON. The
 * user id goes out under the key user_guid.
 */
using Newtonsoft.Json;

namespace Analytics.Dravoto
{
    public class DravotoAnalyticsEvent
    {
        [JsonProperty("user_guid")]
        public string UserId { get; }
        [JsonProperty("event_type")]
        public string EventType { get; }
        [JsonProperty("event_description")]
        public object Description { get; }

        public DravotoAnalyticsEvent(string userId, string eventType,object description)
        {
            UserId = userId;
            EventType = eventType;
            Description = description;
        }

        public string ToJson()
        {
            // Null properties, such as a null description, are omitted rather than written as
            // null.
            return JsonConvert.SerializeObject(this, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
        }
    }
}

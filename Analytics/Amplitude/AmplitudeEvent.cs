/*
 * Flattens the shared Amplitude parameters and an event name into one JSON object that uses the
 * field names of Amplitude's HTTP API. The constructor copies each value out of the parameters
 * object and nests the two cohort strings under user_properties. ToJson then stamps the send time
 * and serializes. Every property has a private setter, so after construction an instance changes
 * only through ToJson's time stamp.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Analytics.Amplitude
{
    internal class AmplitudeEvent
    {
        [JsonProperty("country")]
        public string Country { get; private set; }
        [JsonProperty("region")]
        public string Region { get; private set; }
        [JsonProperty("city")]
        public string City { get; private set; }
        [JsonProperty("os_version")]
        public string OsVersion { get; private set; }
        [JsonProperty("app_version")]
        public string AppVersion { get; private set; }
        [JsonProperty("language")]
        public string Language { get; private set; }
        [JsonProperty("user_id")]
        public string UserId { get; private set; }
        [JsonProperty("session_id")]
        public double SessionId { get; private set; }
        [JsonProperty("event_type")]
        public string EventType { get; private set; }

        [JsonProperty("user_properties")]
        public UserProperties UserProperties { get; private set; }

        [JsonProperty("event_properties")]
        public Dictionary<string, string> EventProperties { get; private set; }
        [JsonProperty("time")]
        public double Time { get; private set; }
        

        /// <summary>
        /// The parameters argument is dereferenced at once, so it must not be null.
        /// </summary>
        public AmplitudeEvent(string eventType, CommonAmplitudeEventParameters parameters, Dictionary<string, string> eventProperties = null)
        {
            EventType = eventType;
            UserId = parameters.UserId;
            SessionId = parameters.SessionId;
            UserProperties = new UserProperties(parameters.CohortDay, parameters.CohortWeek);
            Language = parameters.Language;
            Country = parameters.Country;
            Region = parameters.Region;
            City = parameters.City;
            AppVersion = parameters.AppVersion;
            OsVersion = parameters.OsVersion;
            EventProperties = eventProperties;
        }

        public string ToJson()
        {
            // Time is counted in milliseconds since the Unix epoch and taken at serialization, not
            // at construction. For example, 2.5 seconds past the epoch gives 2500.
            Time = (DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds;
            // Null values are dropped, so an unset region or an event without properties simply
            // leaves that key out.
            return JsonConvert.SerializeObject(this, new JsonSerializerSettings {NullValueHandling = NullValueHandling.Ignore});
        }
    }
}

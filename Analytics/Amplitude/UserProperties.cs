using Newtonsoft.Json;

namespace Analytics.Amplitude
{
    /// <summary>
    /// User properties attached to each Amplitude event.
    /// </summary>
    public class UserProperties
    {
        /// <summary>
        /// Gets the date of the beginning of the user session, in which the program was installed
        /// </summary>
        [JsonProperty("CohortDay")]
        public string CohortDay { get; private set; }

        /// <summary>
        /// Gets the date of the week of the start of the user session, in which the program was installed
        /// (dd.mm.yyyy - dd.mm.yyyy)
        /// </summary>
        [JsonProperty("CohortWeek")]
        public string CohortWeek { get; private set; }

        public UserProperties(string cohortDay, string cohortWeek)
        {
            CohortDay = cohortDay;
            CohortWeek = cohortWeek;
        }
    }
}

namespace Analytics.Amplitude
{
    /// <summary>
    /// Общие параметры событий Амплитуда.
    /// </summary>
    public class CommonAmplitudeEventParameters
	{
        /// <summary>
        /// Common values copied into every event; they are set from outside this class.
        /// </summary>
        public string UserId { get; set; }
        /// <summary>
        /// Narrowed to a double when copied into AmplitudeEvent.
        /// </summary>
        public long SessionId { get; set; }
        /// <summary>
        /// Дата в строковом формате, вычисляется при запуске FVC
        /// </summary>
        public string CohortDay { get; set; }
        /// <summary>
        /// Дата в строковом формате, вычисляется при запуске FVC
        /// </summary>
        public string CohortWeek { get; set; }
        public string Language { get; set; }
        public string Country { get; set; }
        public string Region { get; set; }
        public string City { get; set; }
        public string AppVersion { get; set; }
        public string OsVersion { get; set; }
        public string ShortAppName { get; set; }
    }
}

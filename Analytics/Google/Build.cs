using Analytics.Google.DSL;

namespace Analytics.Google
{
    /// <summary>
    /// Entry point of the builder DSL: each read starts a new, empty hit.
    /// </summary>
    internal static class Build
    {
        public static FormUrlEncodedContentForGoogleAnalyticsBuilder HttpContentForGoogleAnalytics
        {
            get { return new FormUrlEncodedContentForGoogleAnalyticsBuilder(); }
        }
    }
}

using System;
using System.Net.Http;
using Common.Tools;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
namespace Analytics.AnalyticsProperties
{
    public class AnalyticsPropertiesProvider
    {
        private readonly HttpClient _client;
        private readonly IEnvironmentProvider _environmentProvider;

        private string _appSettingsUrl
        {
            get
            {
                // Every environment except Production reads the staging settings URL.
                if(_environmentProvider.GetEnvironment() != ApplicationEnvironment.Production)
                    return "http://staging-appsettings.vendor.example/fvc/analytics.php";

                return "http://appsettings.vendor.example/fvc/analytics.php";
            }
        }

        public AnalyticsPropertiesProvider(HttpClient client, IEnvironmentProvider environmentProvider)
        {
            _client = client;
            _environmentProvider = environmentProvider;
        }

        /// <summary>
        /// Falls back to the given defaults when the fetch fails, times out or is cancelled. Only
        /// exceptions whose inner exception is HttpRequestException or OperationCanceledException
        /// are caught; bad JSON or a missing "UserBehaviour" key still throws.
        /// </summary>
        public AnalyticsProperties GetAnalyticsProperties(AnalyticsProperties defaultValueProperties)
        {
            var settingsString = "";
            var result = defaultValueProperties;
            try
            {
                // Blocks on .Result, so an HTTP failure or a time-out arrives wrapped in an
                // AggregateException; that is why the filter checks InnerException.
                settingsString = _client.GetStringAsync(new Uri(_appSettingsUrl)).Result;
                var parsedSettings = JObject.Parse(settingsString);
                // A JSON null under "UserBehaviour" deserializes to null, and the defaults are
                // used.
                result = JsonConvert.DeserializeObject<AnalyticsProperties>(
                    parsedSettings["UserBehaviour"].ToString()) ?? defaultValueProperties;
            }
            catch (Exception e) when (e.InnerException is HttpRequestException || e.InnerException is OperationCanceledException)
            { }
            return result;
        }
    }
}

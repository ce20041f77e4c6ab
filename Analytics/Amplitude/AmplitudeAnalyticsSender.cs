/*
 * Turns application events into calls to Amplitude's HTTP API. Send recognises only FvcOpenedEvent
 * and wraps it as an "open_fvc" AmplitudeEvent built from the shared parameters, then returns
 * true. Any other event returns false and nothing is sent. The request is a form that holds the
 * API key and the event JSON, and it is posted in the background.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Analytics.Events.FVC;

namespace Analytics.Amplitude
{
    public class AmplitudeAnalyticsSender : IAnalyticsSender
    {
        private const string UrlAmplitudeApi = "https://api.amplitude.com/httpapi";

        private readonly string _apiKey;
        private readonly HttpClient _httpClient;
        private readonly CommonAmplitudeEventParameters _commonAmplitudeEventParameters;

        public AmplitudeAnalyticsSender(string apiKey, CommonAmplitudeEventParameters commonAmplitudeEventParameters, HttpClient httpClient)
        {
            _apiKey = apiKey;
            _httpClient = httpClient ?? throw new ArgumentNullException(nameof(httpClient));
            _commonAmplitudeEventParameters = commonAmplitudeEventParameters ?? throw new ArgumentNullException(nameof(commonAmplitudeEventParameters));
        }

        public bool Send(IEvent @event)
        {
            switch (@event)
            {
                case FvcOpenedEvent _:
                    // AmplitudeEvent copies the shared parameters when it is built, so later edits
                    // to that object affect only events created afterwards.
                    SendAmplitudeEvent(new AmplitudeEvent("open_fvc", _commonAmplitudeEventParameters));
                    break;

                default:
                    return false;
            }
            return true;
        }

        private void SendAmplitudeEvent(AmplitudeEvent amplitudeEvent)
        { 
            var formUrlEncodedContent = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("api_key", _apiKey),
                new KeyValuePair<string, string>("event", amplitudeEvent.ToJson())
            });
            
            // The post is not awaited, so Send returns before the request ends. The fault-only
            // continuation is empty, so a failure never reaches the caller.
            _httpClient.PostAsync(UrlAmplitudeApi, formUrlEncodedContent).ContinueWith(task => {}, TaskContinuationOptions.OnlyOnFaulted);
        }
    }
}

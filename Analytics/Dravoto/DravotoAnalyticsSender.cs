/*
 * Forwards four event types to a configurable backend as small JSON documents. Send matches the
 * event's runtime type and picks a fixed type name (convert_with, open_with, watermark or
 * paste_url) with the matching payload, pairing them with the user id fixed at construction.
 * Unmatched events return false and nothing is posted. The two URL constants are not used here;
 * only the URL passed to the constructor receives posts.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Analytics.Events.FVC;
using Analytics.Events.FVD;

namespace Analytics.Dravoto
{
    public class DravotoAnalyticsSender : IAnalyticsSender
    {
        public const string ProductionBackendUrl = "http://analytics.vendor.example/analytics_writer.php";
        public const string StagingBackendUrl = "http://staging-analytics.vendor.example/analytics_writer.php";
        

        private readonly HttpClient _httpClient;
        private readonly string _backendUrl;
        private readonly string _userId;

        public DravotoAnalyticsSender(HttpClient httpClient,string backendUrl, string userId)
        {
            _httpClient = httpClient;
            _backendUrl = backendUrl;
            _userId = userId;
        }

        public bool Send(IEvent @event)
        {
            switch (@event)
            {
                case ConvertWithFileEvent convert:
                    SendDravotoAnalyticsEvent(new DravotoAnalyticsEvent(_userId, "convert_with", convert.MediaDescription));
                    break;
                case OpenWithFileEvent open:
                    SendDravotoAnalyticsEvent(new DravotoAnalyticsEvent(_userId, "open_with", open.MediaDescription));
                    break;
                case ExperimentWatermarkOnAppFirstStartEvent watermark:
                    SendDravotoAnalyticsEvent(new DravotoAnalyticsEvent(_userId, "watermark", watermark.CaseName));
                    break;
                case PasteUrlEvent paste:
                    SendDravotoAnalyticsEvent(new DravotoAnalyticsEvent(_userId, "paste_url", paste.Url));
                    break;
                default:
                    return false;
            }
            return true;
        }

        private void SendDravotoAnalyticsEvent(DravotoAnalyticsEvent @event)
        {
            // StringContent built from a string alone defaults to UTF-8 text/plain, so the body is
            // not labelled as JSON.
            var stringContent = new StringContent(@event.ToJson());
            // Fire-and-forget: the fault-only continuation is empty, so Send's caller never sees a
            // failed post.
            _httpClient.PostAsync(_backendUrl, stringContent)
                .ContinueWith(task => {}, TaskContinuationOptions.OnlyOnFaulted);
        }
    }
}

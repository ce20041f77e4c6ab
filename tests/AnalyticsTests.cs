/*
 * xUnit tests that drive the three analytics senders, CompositeAnalytics, the settings provider
 * and CohortProvider against in-process HTTP handlers. xUnit builds a new class instance for each
 * test, so each test starts with a fresh RecordingHttpMessageHandler and an empty request list.
 * Assertions read the recorded requests: Form splits form bodies into fields, and JObject parses
 * JSON bodies. The local handlers cover a slow answer, a 500 answer and an answer that never
 * comes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Analytics;
using Analytics.AnalyticsProperties;
using Analytics.Amplitude;
using Analytics.Amplitude.Tools;
using Analytics.Dravoto;
using Analytics.Events.FVC;
using Analytics.Events.FVD;
using Analytics.Events.ProductUpdater;
using Analytics.Google;
using Newtonsoft.Json.Linq;
using RalsaBex.Models;
using Stubs;
using Xunit;

namespace Backend.Tests
{
    public class AnalyticsTests
    {
        private readonly RecordingHttpMessageHandler _server = new RecordingHttpMessageHandler();
        private readonly HttpClient _client;

        public AnalyticsTests()
        {
            _client = new HttpClient(_server);
        }

        /// <summary>
        /// Splits a form body at '&amp;' and '=' and URL-decodes both halves, so "ea=a+b&amp;el="
        /// gives ea as "a b" and el as "". Every pair must contain '=' and names must be unique,
        /// because ToDictionary rejects duplicate keys.
        /// </summary>
        private static Dictionary<string, string> Form(RecordedRequest request)
        {
            return request.Body.Split('&').Select(pair => pair.Split('='))
                .ToDictionary(pair => WebUtility.UrlDecode(pair[0]), pair => WebUtility.UrlDecode(pair[1]));
        }

        [Fact]
        public void CompositeAnalyticsHandsAnEventToEverySenderThatTakesIt()
        {
            // The backend sender gets the staging URL so that its request can be picked out below
            // by exact URL.
            var analytics = new CompositeAnalytics(new IAnalyticsSender[]
            {
                new GoogleAnalyticsSender(_client, "client"),
                new AmplitudeAnalyticsSender("key", new CommonAmplitudeEventParameters(), _client),
                new DravotoAnalyticsSender(_client, DravotoAnalyticsSender.StagingBackendUrl, "user")
            });

            // Two of the three senders take this event, the Google hit and the backend post. The
            // Amplitude sender posts nothing for it.
            analytics.HandleEvent(new ExperimentWatermarkOnAppFirstStartEvent("logo_b"));

            // Requests returns a copy taken under the lock, so later requests do not change this
            // list.
            var requests = _server.Requests;
            Assert.Equal(2, requests.Count);
            // Single also checks that exactly one request went to each URL.
            Assert.Equal("logo_b", Form(requests.Single(r => r.Url.Contains("google-analytics")))["ea"]);
            Assert.Equal("watermark", (string)JObject.Parse(requests.Single(r => r.Url == DravotoAnalyticsSender.StagingBackendUrl).Body)["event_type"]);
        }

        [Fact]
        public void GoogleSendPostsTheHitAndShutdownWaitsForIt()
        {
            // Delays its answer by 300 ms, so Answered stays false unless shutdown waited for the
            // post.
            var slowServer = new SlowHandler();
            var sender = new GoogleAnalyticsSender(new HttpClient(slowServer), "client-1");

            // Send answers true for a known event. For Answered to be true afterwards, shutdown
            // must wait at least the handler's 300 ms.
            Assert.True(sender.Send(new YoutubeParsingFailedEvent("https://video.example/1", "no formats")));
            sender.HandleApplicationShutdown();

            Assert.True(slowServer.Answered);
            var form = slowServer.Forms.Single();
            // The fields are the protocol version, hit type, tracking id, the client id given to
            // the constructor, then category, action and label. The event's URL becomes the label.
            Assert.Equal("1", form["v"]);
            Assert.Equal("event", form["t"]);
            Assert.Equal("UA-00000000-3", form["tid"]);
            Assert.Equal("client-1", form["cid"]);
            Assert.Equal("ParsingErrors", form["ec"]);
            Assert.Equal("parse", form["ea"]);
            Assert.Equal("https://video.example/1", form["el"]);
        }

        private class SlowHandler : HttpMessageHandler
        {
            public readonly List<Dictionary<string, string>> Forms = new List<Dictionary<string, string>>();
            /// <summary>
            /// volatile, so the test thread sees the write made on the handler's thread after the
            /// delay.
            /// </summary>
            public volatile bool Answered;

            protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken token)
            {
                // The body is read before the delay, so the form is recorded while the answer is
                // still pending.
                Forms.Add(Form(new RecordedRequest { Body = request.Content.ReadAsStringAsync().Result }));
                await Task.Delay(300);
                Answered = true;
                return new HttpResponseMessage(HttpStatusCode.OK);
            }
        }

        [Fact]
        public void GooglePurchaseFormIsSentOnceASessionAcrossFormTypes()
        {
            var sender = new GoogleAnalyticsSender(_client, "client");
            var session = Guid.NewGuid();

            // Three of these events share one session and the fourth has a new session id. Only
            // the first form shown in a session is posted, whatever its type, yet Send answers
            // true even for the repeats that post nothing.
            Assert.True(sender.Send(new GoldPackShowPurchaseFromMenuEvent(session)));
            Assert.True(sender.Send(new GoldPackShowPurchaseFromAdsEvent(session)));
            Assert.True(sender.Send(new GiraffeGoldPackShowFormEvent(session)));
            Assert.True(sender.Send(new GoldPackShowPurchaseFromAdsEvent(Guid.NewGuid())));

            var labels = _server.Requests.Select(r => Form(r)["el"]).ToList();
            // The labels follow the posted event's type: the menu event gives 2_prices_help, and
            // the ads event in the new session gives 2_prices_main_banner_install.
            Assert.Equal(new[] { "2_prices_help", "2_prices_main_banner_install" }, labels);
        }

        [Fact]
        public void GoogleUnknownEventGivesFalseAndPostsNothing()
        {
            // CloseSessionEvent is not one the Google sender knows, so Send gives false and
            // nothing reaches the handler.
            Assert.False(new GoogleAnalyticsSender(_client, "client").Send(new CloseSessionEvent()));
            Assert.Empty(_server.Requests);
        }

        [Fact]
        public void GooglePremiumPackClickSendsItsOriginThenTheTrialHit()
        {
            var sender = new GoogleAnalyticsSender(_client, "client");

            // Each click posts two hits in order, a hit tied to its origin and plan followed by a
            // Trial hit for the plan, and the payment method is the label of both.
            // DownloadFasterBanner with one year gives Deceleration/pay_selected_one_year, and
            // Help with unlimited gives Premium Pack/premium_19_price_selected.
            sender.Send(new PremiumPackOneYearClickEvent(PremiumPackEventOrigin.DownloadFasterBanner, "paypal"));
            sender.Send(new PremiumPackUnlimitedClickEvent(PremiumPackEventOrigin.Help, "card"));

            // The requests are read in order of arrival, which the expected sequence relies on.
            var hits = _server.Requests.Select(Form).Select(f => f["ec"] + "/" + f["ea"] + "/" + f["el"]);
            Assert.Equal(new[]
            {
                "Deceleration/pay_selected_one_year/paypal", "Trial/click_paid_one_year/paypal",
                "Premium Pack/premium_19_price_selected/card", "Trial/click_paid_unlimited/card"
            }, hits);
        }

        [Fact]
        public void GoogleHitCutsCategoryAndActionAndLeavesOutOnlyANullLabel()
        {
            var sender = new GoogleAnalyticsSender(_client, "client");

            // The category is 200 'c's and the action 600 'a's, and the hit keeps only the first
            // 150 and the first 500. This event's hit has no label.
            sender.Send(new CustomProductUpdaterEvent(new string('c', 200), new string('a', 600)));
            sender.Send(new BusinessUserDetectEvent(true, null));

            var cut = Form(_server.Requests[0]);
            Assert.Equal(new string('c', 150), cut["ec"]);
            Assert.Equal(new string('a', 500), cut["ea"]);
            // The first hit carries no el field at all, but the second carries an empty el, so an
            // empty label is still sent.
            Assert.False(cut.ContainsKey("el"));
            Assert.Equal("", Form(_server.Requests[1])["el"]);
        }

        [Fact]
        public void AmplitudePostsTheOpenEventWithTheCohort()
        {
            // A mid-week start day: CohortDay is that day as dd.MM.yyyy, and CohortWeek runs from
            // the Monday before it to the Sunday after it.
            var cohort = new CohortProvider(new DateTime(2024, 5, 8));
            var parameters = new CommonAmplitudeEventParameters
            {
                UserId = "user-1", CohortDay = cohort.GetCohortDay(), CohortWeek = cohort.GetCohortWeek()
            };
            var sender = new AmplitudeAnalyticsSender("api-key", parameters, _client);

            // The Amplitude sender takes FvcOpenedEvent but refuses PasteUrlEvent, so exactly one
            // request is recorded.
            Assert.True(sender.Send(new FvcOpenedEvent()));
            Assert.False(sender.Send(new PasteUrlEvent("https://video.example/1")));

            var request = _server.Requests.Single();
            Assert.Equal("https://api.amplitude.com/httpapi", request.Url);
            var form = Form(request);
            Assert.Equal("api-key", form["api_key"]);
            // The event form field is itself JSON, hence this second parse.
            var json = JObject.Parse(form["event"]);
            Assert.Equal("open_fvc", (string)json["event_type"]);
            Assert.Equal("user-1", (string)json["user_id"]);
            Assert.Equal("08.05.2024", (string)json["user_properties"]["CohortDay"]);
            Assert.Equal("06.05.2024-12.05.2024", (string)json["user_properties"]["CohortWeek"]);
        }

        [Fact]
        public void BackendPostsThePastedUrl()
        {
            var sender = new DravotoAnalyticsSender(_client, DravotoAnalyticsSender.ProductionBackendUrl, "user-1");

            // This is the reverse of the Amplitude test: PasteUrlEvent is taken and FvcOpenedEvent
            // is refused.
            Assert.True(sender.Send(new PasteUrlEvent("https://video.example/1")));
            Assert.False(sender.Send(new FvcOpenedEvent()));

            var request = _server.Requests.Single();
            Assert.Equal(HttpMethod.Post, request.Method);
            Assert.Equal(DravotoAnalyticsSender.ProductionBackendUrl, request.Url);
            // The body is JSON rather than a form, and the pasted URL goes into event_description.
            var json = JObject.Parse(request.Body);
            Assert.Equal("user-1", (string)json["user_guid"]);
            Assert.Equal("paste_url", (string)json["event_type"]);
            Assert.Equal("https://video.example/1", (string)json["event_description"]);
        }

        /// <summary>
        /// An empty environment name selects the production settings URL, and "Staging" selects the
        /// staging one.
        /// </summary>
        [Theory]
        [InlineData("", "http://appsettings.vendor.example/fvc/analytics.php")]
        [InlineData("Staging", "http://staging-appsettings.vendor.example/fvc/analytics.php")]
        public void SettingsAreReadFromTheEnvironmentsUrl(string environmentName, string url)
        {
            // The handler answers every request with this JSON, whose UserBehaviour object
            // supplies the two properties checked below.
            var server = new RecordingHttpMessageHandler("{\"UserBehaviour\":{\"AllowedSendToServer\":true,\"ChunkSize\":7}}");
            var provider = new AnalyticsPropertiesProvider(new HttpClient(server), new EnvironmentProviderFVD(() => environmentName));

            var properties = provider.GetAnalyticsProperties(new AnalyticsProperties());

            Assert.Equal(url, server.Requests.Single().Url);
            Assert.True(properties.AllowedSendToServer);
            Assert.Equal(7, properties.ChunkSize);
        }

        [Fact]
        public void SettingsFallBackToTheDefaultsWhenTheRequestFailsOrUserBehaviourIsNull()
        {
            // Assert.Same checks that each failure returns the very object passed in, not a copy
            // or a new default.
            var defaults = new AnalyticsProperties();
            var production = new EnvironmentProviderFVD(() => null);
            var failing = new AnalyticsPropertiesProvider(new HttpClient(new FailingHandler()), production);
            var empty = new AnalyticsPropertiesProvider(
                new HttpClient(new RecordingHttpMessageHandler("{\"UserBehaviour\":null}")), production);
            var timedOut = new AnalyticsPropertiesProvider(
                new HttpClient(new HangingHandler()) { Timeout = TimeSpan.FromMilliseconds(100) }, production);

            Assert.Same(defaults, failing.GetAnalyticsProperties(defaults));
            Assert.Same(defaults, empty.GetAnalyticsProperties(defaults));
            Assert.Same(defaults, timedOut.GetAnalyticsProperties(defaults));
        }

        private class FailingHandler : HttpMessageHandler
        {
            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken token)
            {
                // The test expects a 500 answer to count as a failure rather than be parsed.
                return Task.FromResult(new HttpResponseMessage(HttpStatusCode.InternalServerError));
            }
        }

        private class HangingHandler : HttpMessageHandler
        {
            protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken token)
            {
                // This waits only on the token, so the request ends exactly when HttpClient
                // cancels it at its timeout.
                await Task.Delay(Timeout.Infinite, token);
                return null;
            }
        }

        [Fact]
        public void CohortIsTheStartDayAndItsMondayToSundayWeek()
        {
            // A late-evening Sunday: the cohort day stays that Sunday, and the week is the one
            // ending on it. The next Monday starts a new week.
            var sunday = new CohortProvider(new DateTime(2024, 5, 12, 23, 30, 0));

            Assert.Equal("12.05.2024", sunday.GetCohortDay());
            Assert.Equal("06.05.2024-12.05.2024", sunday.GetCohortWeek());
            Assert.Equal("13.05.2024-19.05.2024", new CohortProvider(new DateTime(2024, 5, 13)).GetCohortWeek());
        }
    }
}

/*
 * Runs the library end to end in one process. Every HTTP call goes through a
 * RecordingHttpMessageHandler, which prints and records each request and answers 200 OK, so the
 * console shows what each part posts. The steps run in order: analytics events go through
 * CompositeAnalytics, then a licence check, a walk through the sale funnel and finally a payment
 * link.
 */
using System;
using System.Net.Http;
using Analytics;
using Analytics.Amplitude;
using Analytics.Amplitude.Tools;
using Analytics.Dravoto;
using Analytics.Events.FVC;
using Analytics.Events.FVD;
using Analytics.Google;
using Common.Statistics;
using Monetization.Payments;
using RalsaBex;
using RalsaBex.Models;
using Stubs;

namespace Example
{
    /// <summary>
    /// Plays the front end's part: analytics, the licence, the sale funnel and a payment link.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Prints a line each time the licence manager reports through SendMessage.
        /// </summary>
        private class PrintingStatisticsCollector : IStatisticsCollector
        {
            public void SendMessage()
            {
                Console.WriteLine("statistics: premium pack licence turned invalid");
            }
        }

        public static void Main()
        {
            var userId = Guid.NewGuid().ToString();
            // All three senders share this one client, so their requests reach the same handler
            // and appear in order on the console.
            var httpClient = new HttpClient(new RecordingHttpMessageHandler());

            var cohort = new CohortProvider(DateTime.Now);
            var google = new GoogleAnalyticsSender(httpClient, userId);
            // SessionId is the current Unix time in milliseconds, while the cohort day and week
            // come from the local start time.
            var amplitudeParameters = new CommonAmplitudeEventParameters
            {
                UserId = userId,
                SessionId = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
                CohortDay = cohort.GetCohortDay(),
                CohortWeek = cohort.GetCohortWeek()
            };
            // Each event goes to all three senders. Per the tests, the Amplitude sender takes
            // FvcOpenedEvent, the Dravoto sender takes PasteUrlEvent and the Google sender takes
            // the purchase form event.
            IAnalytics analytics = new CompositeAnalytics(new IAnalyticsSender[]
            {
                google,
                new AmplitudeAnalyticsSender("example-api-key", amplitudeParameters, httpClient),
                new DravotoAnalyticsSender(httpClient, DravotoAnalyticsSender.ProductionBackendUrl, userId)
            });
            analytics.HandleEvent(new FvcOpenedEvent());
            analytics.HandleEvent(new PasteUrlEvent("https://video.example/watch?v=1"));
            analytics.HandleEvent(new GoldPackShowPurchaseFromMenuEvent(Guid.NewGuid()));
            // This comes after the last event because the tests expect it to wait for Google hits
            // that are still being posted.
            google.HandleApplicationShutdown();

            var options = new Options();
            var licenseManager = new PremiumPackLicenseManager(options, new RefusingLicenseChecker(),
                new PrintingStatisticsCollector(), () => Console.WriteLine("premium pack activated"));
            Console.WriteLine("premium pack licence valid: " + licenseManager.EnsureLicenseIsValid());

            var saleFunnel = new PremiumPackSaleStateMachine();
            // Handlers are attached before any Fire, since a C# event reaches only the handlers
            // attached when it is raised.
            saleFunnel.PurchaseFormShownOnMainPageBanner += (s, e) => Console.WriteLine("funnel: PurchaseFormShownOnMainPageBanner");
            saleFunnel.PayPalOneYearClickedOnTwoPricesWindow += (s, e) => Console.WriteLine("funnel: PayPalOneYearClickedOnTwoPricesWindow");
            saleFunnel.Fire(PremiumPackSaleStateMachine.Trigger.UserClickedBannerOnMainPage);
            saleFunnel.Fire(PremiumPackSaleStateMachine.Trigger.PremiumPackPurchaseFormShown);
            saleFunnel.Fire(PremiumPackSaleStateMachine.Trigger.UserClickedPayPalOneYearButtonOnTwoPricesWindow);

            var payment = FastSpringPaymentWithAnalytics.CreatePayment("premium-pack", null, 19.99, userId, "EUR", "WINTER");
            Console.WriteLine("payment link: " + payment.GenerateLink());
        }
    }
}

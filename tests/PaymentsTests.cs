/*
 * Tests the payment layer: the checkout URIs and payment links, the order in which a payment
 * system builds, reports and opens a link, price lookup by country, and currency signs and codes.
 * Small fakes replace the dependencies. Euro supplies a currency that can be changed mid-test.
 * Recorder implements every collaborator of a payment system and logs each call in order, so one
 * list shows the sequence across all of them. Systems feeds the same sequence test to both payment
 * system types.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Common.Tools;
using Common.Tools.Web;
using Monetization.Payments;
using Monetization.Payments.DefaultPaymentUriProviders;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Backend.Tests
{
    public class PaymentsTests
    {
        /// <summary>
        /// Currency is a public mutable field so the test can switch it after the provider is
        /// built. The second assertion shows that the provider reads GetCurrency on every
        /// ProvideUri call.
        /// </summary>
        private class Euro : IOfferCurrencyProvider
        {
            public Currency Currency = Currency.Euro;
            public Currency GetCurrency() => Currency;
        }

        [Fact]
        public void FastspringUriTagsThePriceAndAddsTheEuroCurrency()
        {
            var currency = new Euro();
            var provider = new FastspringUriProvider(currency, new Uri("https://store.example/checkout/"));
            var parameters = new PaymentQueryParametersModel { ProductName = "premium", Price = "1999", Referrer = "ref" };

            // With the euro, the price goes into both a total tag and a total_eur tag. AbsoluteUri
            // shows the '=' and ',' inside the tags value escaped as %3D and %2C, and the referrer
            // and currency=EUR follow.
            Assert.Equal("https://store.example/checkout/premium?tags=total%3D1999%2Ctotal_eur%3D1999&referrer=ref&currency=EUR",
                provider.ProvideUri(parameters).AbsoluteUri);
            // Switching to Usd and clearing the referrer together leave only the total tag, with
            // no total_eur, referrer or currency parameter.
            currency.Currency = Currency.Usd;
            parameters.Referrer = null;
            Assert.Equal("https://store.example/checkout/premium?tags=total%3D1999",
                provider.ProvideUri(parameters).AbsoluteUri);
        }

        [Fact]
        public void FastSpringLinkHasThePriceInCentsTheReferrerTheCurrencyAndTheCoupon()
        {
            // 19.99 becomes 1999 cents. The null second argument and the user name do not appear
            // in the link.
            var payment = FastSpringPaymentWithAnalytics.CreatePayment("premium", null, 19.99, "user", "EUR", "WINTER");

            var link = payment.GenerateLink();

            // The referrer is the Base64 of a UTF-8 JSON object holding the payment's own
            // AnalyticSessionGuid, so the expected link can only be built after the payment
            // exists.
            var referrer = Convert.ToBase64String(Encoding.UTF8.GetBytes("{\"GUID\":\"" + payment.AnalyticSessionGuid + "\"}"));
            Assert.Equal("https://sites.fastspring.com/obsania/product/premium?tags=total=1999,total_eur=1999&referrer="
                + referrer + "&currency=EUR&coupon=WINTER", link);
            // Each created payment gets a fresh session GUID, so two payments for the same product
            // differ.
            Assert.NotEqual(payment.AnalyticSessionGuid,
                FastSpringPaymentWithAnalytics.CreatePayment("premium", null, 19.99, "user").AnalyticSessionGuid);
        }

        [Fact]
        public void FastSpringLinkRoundsToCentsAndLeavesOutWhatIsNotGiven()
        {
            // CreateOneStepPayment uses the checkout path instead of product, and 10.995 ends up
            // as 1100 cents. A null referrer adds nothing after the tags.
            Assert.Equal("https://sites.fastspring.com/obsania/checkout/pack?tags=total=1100",
                FastSpringPaymentWithAnalytics.CreateOneStepPayment("pack", null, 10.995, null).GenerateLink());
            // An empty referrer, a blank coupon and USD all leave their parameters out, so only
            // the total tag remains; 5 becomes 500.
            Assert.Equal("https://sites.fastspring.com/obsania/product/pack?tags=total=500",
                FastSpringPaymentWithAnalytics.CreatePayment("pack", null, 5, "", "USD", "  ").GenerateLink());
        }

        /// <summary>
        /// Implements all four collaborators of a payment system, so the call order across them
        /// lands in one list. GenerateLinkFor throws when Link is null to model a failing link
        /// step.
        /// </summary>
        public class Recorder : IExecutor, IUrlOpener, ILinkGenerator, IWebPaymentAnalyticsSender
        {
            public readonly List<string> Calls = new List<string>();
            public string Link = "https://pay.example/1";

            public void Execute(Action action)
            {
                Calls.Add("execute");
                action();
            }

            public void OpenUrl(Uri url) => Calls.Add("open " + url);

            public string GenerateLinkFor(IPaymentInfo paymentInfo)
            {
                Calls.Add("link " + paymentInfo.Offer.Price);
                if (Link == null) throw new InvalidOperationException();
                return Link;
            }

            public void Send(Guid paymentSessionId) => Calls.Add("send " + paymentSessionId);
        }

        /// <summary>
        /// Each row is a factory that takes the recorder and whether to pass it as the analytics
        /// sender. False passes null, which both systems accept in the test below.
        /// </summary>
        public static IEnumerable<object[]> Systems()
        {
            yield return new object[] { (Func<Recorder, bool, IPaymentSystem>)((r, withSender) => new FastSpringSystem(r, r, r, withSender ? r : null)) };
            yield return new object[] { (Func<Recorder, bool, IPaymentSystem>)((r, withSender) => new PayPalSystem(r, r, r, withSender ? r : null)) };
        }

        [Theory]
        [MemberData(nameof(Systems))]
        public void PayBuildsTheLinkReportsTheSessionAndOpensItThroughTheExecutor(Func<Recorder, bool, IPaymentSystem> create)
        {
            var session = Guid.NewGuid();
            var info = new PaymentInfo(session, new Offer(9.99, Products.GoldPackOneYear, OfferType.OneYear));

            var recorder = new Recorder();
            // Expected order: the link is built first, the session is reported before anything
            // runs, and the URL is opened inside the executor's action.
            create(recorder, true).Pay(info);
            Assert.Equal(new[] { "link 9.99", "send " + session, "execute", "open https://pay.example/1" }, recorder.Calls);

            var withoutSender = new Recorder();
            create(withoutSender, false).Pay(info);
            // A null sender only drops the send step.
            Assert.Equal(new[] { "link 9.99", "execute", "open https://pay.example/1" }, withoutSender.Calls);

            var failing = new Recorder { Link = null };
            // The exception from link generation escapes Pay, and nothing after it is recorded: no
            // send, no execute, no open.
            Assert.Throws<InvalidOperationException>(() => create(failing, true).Pay(info));
            Assert.Equal(new[] { "link 9.99" }, failing.Calls);
        }

        /// <summary>
        /// A country key may list several codes separated by a comma, and all_others covers any
        /// country that is not listed.
        /// </summary>
        private const string Prices = @"{
            ""US,ca"": { ""premium"": { ""OneYear"": 9.99, ""Unlimited"": 19.99 } },
            ""all_others"": { ""premium"": { ""OneYear"": 5.5, ""Discount"": 33.7, ""DiscountPrice"": 7.5 } } }";

        [Fact]
        public void PricesComeFromTheCountryThenAllOthersThenTheDefaults()
        {
            // The last two arguments are the fallback one-year and unlimited prices, used when the
            // JSON has no value.
            var canada = new PackTwoPricesProvider(Prices, "CA", "premium", 1, 2);
            var germany = new PackTwoPricesProvider(Prices, "DE", "premium", 1, 2);
            var none = new PackTwoPricesProvider("", "DE", "premium", 1, 2);

            Assert.Equal(9.99, canada.GetOneYearPrice());
            Assert.Equal(19.99, canada.GetUnlimitedPrice());
            // The US,ca row matched "CA" even though "ca" is lower case. That entry has no
            // Discount, so the discount falls back to 45, a value set inside the provider.
            Assert.Equal(45, canada.GetDiscount());
            Assert.Equal(5.5, germany.GetOneYearPrice());
            Assert.Equal(2, germany.GetUnlimitedPrice());
            // 33.7 comes back as 33, so the discount drops its fraction instead of rounding.
            Assert.Equal(33, germany.GetDiscount());
            Assert.Equal(7.5, germany.GetDiscountPrice());
            // An empty price string leaves every value at its fallback: the 1 passed in for one
            // year, and the provider's 10.99 for the discount price.
            Assert.Equal(1, none.GetOneYearPrice());
            Assert.Equal(10.99, none.GetDiscountPrice());
        }

        [Fact]
        public void OnlyTheEuroHasItsOwnSignAndCode()
        {
            Assert.Equal("€", Currency.Euro.ToCurrencySign());
            Assert.Equal("EUR", Currency.Euro.ToCurrencyCode());
            Assert.Equal("$", Currency.Usd.ToCurrencySign());
            Assert.Equal("USD", Currency.Usd.ToCurrencyCode());
        }
    }
}

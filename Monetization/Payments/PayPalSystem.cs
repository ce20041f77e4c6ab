/*
 * Same steps as FastSpringSystem: build the link, report the session id to the analytics sender if
 * one was given, then let the executor open the URL.
 */
namespace Monetization.Payments
{
    using System;
    using Common.Tools;
    using Common.Tools.Web;

    public class PayPalSystem : IPaymentSystem
    {
        private readonly IExecutor _executor;
        private readonly IUrlOpener _urlOpener;
        private readonly ILinkGenerator _linkGenerator;
        private readonly IWebPaymentAnalyticsSender _paymentAnalyticsSender;

        public PayPalSystem(IExecutor executor, IUrlOpener urlOpener, ILinkGenerator linkGenerator,
            IWebPaymentAnalyticsSender paymentAnalyticsSender)
        {
            _executor = executor;
            _urlOpener = urlOpener;
            _linkGenerator = linkGenerator;
            _paymentAnalyticsSender = paymentAnalyticsSender;
        }

        public void Pay(IPaymentInfo paymentInfo)
        {
            var paymentLink = _linkGenerator.GenerateLinkFor(paymentInfo);

            _paymentAnalyticsSender?.Send(paymentInfo.PaymentSessionId);

            // Uri construction runs inside the executor action, so a malformed link fails there
            // after analytics were sent.
            _executor.Execute(() => _urlOpener.OpenUrl(new Uri(paymentLink)));
        }
    }
}

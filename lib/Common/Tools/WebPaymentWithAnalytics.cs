using System;

namespace Common.Tools
{
    /// <summary>
    /// A web payment whose link carries its own analytics session, new for each payment object.
    /// </summary>
    public abstract class WebPaymentWithAnalytics
    {
        private readonly IWebPaymentAnalyticsSender _webPaymentAnalyticsSender;

        protected WebPaymentWithAnalytics(IWebPaymentAnalyticsSender webPaymentAnalyticsSender)
        {
            _webPaymentAnalyticsSender = webPaymentAnalyticsSender;
        }

        public Guid AnalyticSessionGuid { get; } = Guid.NewGuid();

        public abstract string GenerateLink();
    }
}

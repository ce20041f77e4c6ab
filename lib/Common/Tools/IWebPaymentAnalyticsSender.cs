using System;

namespace Common.Tools
{
    /// <summary>
    /// Reports that a web payment session has started.
    /// </summary>
    public interface IWebPaymentAnalyticsSender
    {
        void Send(Guid paymentSessionId);
    }
}

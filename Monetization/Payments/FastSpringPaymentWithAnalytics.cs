/*
 * Builds a checkout link string for a payment whose analytics go through the base
 * WebPaymentWithAnalytics class. Static factories pick one of two URL bases and, only in
 * CreatePayment, a coupon; both private constructors end in the one that stores the values.
 * GenerateLink starts from the chosen base plus the URL end. It then appends the price in cents,
 * euro tags and currency, an optional referrer and an optional coupon.
 */
using Common.Tools;

namespace Monetization.Payments
{
    using System;
    using System.Diagnostics.Contracts;
    using System.Text;

    public class FastSpringPaymentWithAnalytics : WebPaymentWithAnalytics
    {
        private const string OneStepUrlBase = "https://sites.fastspring.com/obsania/checkout/";
        private const string TwoStepUrlBase = "https://sites.fastspring.com/obsania/product/";

        private readonly string _urlEnd;
        private readonly double _price;
        private readonly string _userGuid;
        private readonly string _currencyCode;
        private readonly string _url;
        private readonly string _coupon;
        
        /// <summary>
        /// Uses the checkout base and never sets a coupon.
        /// </summary>
        public static FastSpringPaymentWithAnalytics CreateOneStepPayment(string urlEnd, IWebPaymentAnalyticsSender webPaymentAnalyticsSender, double price, 
            string userGuid, string currencyCode = "USD")
        {
            return new FastSpringPaymentWithAnalytics(OneStepUrlBase, urlEnd, webPaymentAnalyticsSender, price, userGuid, currencyCode);
        }

        public static FastSpringPaymentWithAnalytics CreateTwoStepPayment(string urlEnd, IWebPaymentAnalyticsSender webPaymentAnalyticsSender, double price,
            string userGuid, string currencyCode = "USD")
        {
            return new FastSpringPaymentWithAnalytics(TwoStepUrlBase, urlEnd, webPaymentAnalyticsSender, price, userGuid, currencyCode);
        }

        /// <summary>
        /// Same base as CreateTwoStepPayment but can carry a coupon; a null or whitespace coupon is
        /// left out of the link.
        /// </summary>
        public static FastSpringPaymentWithAnalytics CreatePayment(string urlEnd, IWebPaymentAnalyticsSender webPaymentAnalyticsSender, double price,
            string userGuid, string currencyCode = "USD", string coupon = null)
        {
            return new FastSpringPaymentWithAnalytics(TwoStepUrlBase, urlEnd, webPaymentAnalyticsSender, 
                price, userGuid, currencyCode, coupon);
        }

        private FastSpringPaymentWithAnalytics(string urlBase, string urlEnd, IWebPaymentAnalyticsSender webPaymentAnalyticsSender, 
            double price, string userGuid, string currencyCode):
            this(urlBase, urlEnd, webPaymentAnalyticsSender, price, userGuid, currencyCode, null)
        {
        }

        private FastSpringPaymentWithAnalytics(string urlBase, string urlEnd, IWebPaymentAnalyticsSender webPaymentAnalyticsSender,
            double price, string userGuid, string currencyCode, string coupon)
            : base(webPaymentAnalyticsSender)
        {
            _url = urlBase;
            _urlEnd = urlEnd;
            _price = price;
            _userGuid = userGuid;
            _currencyCode = currencyCode;
            _coupon = coupon;
        }

        public override string GenerateLink()
        {
            // The price is rounded to two decimals with banker's rounding and then turned into
            // cents: 19.99 gives 1999, and 0.125 gives 12. Prices above about 21,474,836.47
            // overflow Int32 and throw OverflowException.
            var totalPrice = Convert.ToInt32(Math.Round(Convert.ToDecimal(_price), 2) * 100);

            var stringBuilder = new StringBuilder(_url + _urlEnd);
            
            stringBuilder.Append("?");
            stringBuilder.Append(string.Format("tags=total={0}", totalPrice));

            // The match is exact and case-sensitive, so "eur" is treated like any non-euro code.
            if (_currencyCode == "EUR")
            {
                stringBuilder.Append(string.Format(",total_eur={0}", totalPrice));
            }

            if (!string.IsNullOrEmpty(_userGuid))
            {
                // The referrer value comes from the base class's AnalyticSessionGuid; _userGuid
                // only decides whether the referrer is added.
                var base64SessionGuid = ObjectToBase64EncodedJsonSerializator.Serialize(new { GUID = AnalyticSessionGuid.ToString() });
                stringBuilder.Append(string.Format("&referrer={0}", base64SessionGuid));
            }

            if (_currencyCode == "EUR")
            {
                stringBuilder.Append(string.Format("&currency={0}", _currencyCode));
            }

            if (!string.IsNullOrWhiteSpace(_coupon))
            {
                stringBuilder.Append(string.Format("&coupon={0}", _coupon));
            }

            return stringBuilder.ToString();
        }
    }
}

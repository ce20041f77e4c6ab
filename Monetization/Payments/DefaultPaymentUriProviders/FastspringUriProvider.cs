/*
 * Builds a checkout URI from query parameters and the currency reported by the offer currency
 * provider. The product name is appended to the base URI path. The query carries tags, an optional
 * referrer and, for euros only, a currency code.
 */
namespace Monetization.Payments.DefaultPaymentUriProviders
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    using Common.Tools.Utils;

    public class FastspringUriProvider : IUriProvider
    {
        private readonly IOfferCurrencyProvider _currencyProvider;
        private readonly Uri _baseUri;

        public FastspringUriProvider(IOfferCurrencyProvider currencyProvider, Uri baseUri)
        {
            _currencyProvider = currencyProvider;
            _baseUri = baseUri;
        }

        public Uri ProvideUri(PaymentQueryParametersModel queryParameters)
        {
            // Read once so both euro checks below see the same value.
            var currency = _currencyProvider.GetCurrency();

            var queryDict = new Dictionary<string, string> { { "tags", $"total={queryParameters.Price}"} };
            if (currency == Currency.Euro)
            {
                // Price is used verbatim as a string; for Euro with Price "9.99" the tags become
                // total=9.99,total_eur=9.99.
                queryDict["tags"] += $",total_eur={queryParameters.Price}";
            }

            if (!string.IsNullOrEmpty(queryParameters.Referrer))
            {
                queryDict["referrer"] = queryParameters.Referrer;
            }

            if (currency == Currency.Euro)
            {
                queryDict.Add("currency", currency.ToCurrencyCode());
            }

            // Only tags is passed through HttpUtility.UrlEncode; referrer and currency are
            // inserted as they are.
            queryDict["tags"] = HttpUtility.UrlEncode(queryDict["tags"]);
            var queryString = CreateQueryString(queryDict);

            var builder = new UriBuilder(_baseUri)
            {
                Path = Path.Combine(_baseUri.LocalPath, queryParameters.ProductName),
                Query = queryString
            };

            return builder.Uri;
        }

        private string CreateQueryString(Dictionary<string, string> queryDict)
        {
            // Query pairs follow dictionary enumeration order, for example
            // "tags=...&referrer=...&currency=EUR".
            return string.Join("&", queryDict.Select(s => $"{s.Key}={s.Value}"));
        }
    }
}

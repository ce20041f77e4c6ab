/*
 * Reads unlimited, one-year, discount price and discount values for one pack and country from a
 * JSON price table. Missing values fall back to defaults, either passed in or hard-coded. Each
 * getter goes through GetValue, which reparses the stored JSON on every call.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Monetization.Payments
{
    public class PackTwoPricesProvider : IPackTwoPricesProviderWithDiscount
    {
        private readonly string _pricesJson;
        private readonly string _country;
        private readonly string _packName;
        private readonly double _defaultOneYearPrice;
        private readonly double _defaultUnlimitedPrice;

        private const string UnlimitedPriceKey = "Unlimited";
        private const string OneYearPriceKey = "OneYear";
        private const string DiscountKey = "Discount";
        private const string DiscountPriceKey = "DiscountPrice";

        public PackTwoPricesProvider(string pricesJson, string country, string packName, double defaultOneYearPrice, double defaultUnlimitedPrice)
        {
            _pricesJson = pricesJson;
            _country = country;
            _packName = packName;
            _defaultOneYearPrice = defaultOneYearPrice;
            _defaultUnlimitedPrice = defaultUnlimitedPrice;
        }

        public double GetUnlimitedPrice()
        {
            return GetValue(UnlimitedPriceKey, _defaultUnlimitedPrice);
        }

        public double GetOneYearPrice()
        {
            return GetValue(OneYearPriceKey, _defaultOneYearPrice);
        }

        public double GetDiscountPrice()
        {
            return GetValue(DiscountPriceKey, 10.99);
        }

        public int GetDiscount()
        {
            // The double is truncated toward zero, so 45.9 becomes 45.
            return (int)GetValue(DiscountKey, 45);
        }

        /// <summary>
        /// Country keys may list several countries separated by commas and are matched
        /// case-insensitively. The first matching property wins even if it lacks the pack or key;
        /// the default is then returned rather than the all_others entry. Example: with
        /// {"US,CA":{...}} and country "ca", the US,CA entry is used.
        /// </summary>
        private double GetValue(string priceKey, double defaultValue)
        {
            // Null, empty or whitespace JSON yields the default without parsing; malformed JSON
            // throws from JObject.Parse.
            if (string.IsNullOrWhiteSpace(_pricesJson))
            {
                return defaultValue;
            }

            var parsedJson = JObject.Parse(_pricesJson);
            foreach (var property in parsedJson.Properties())
            {
                if (property.Name.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Contains(_country,
                    StringComparer.InvariantCultureIgnoreCase))
                {
                    return property.Value[_packName]?[priceKey]?.Value<double>() ?? defaultValue;
                }
            }

            return parsedJson["all_others"]?[_packName]?[priceKey]?.Value<double>() ?? defaultValue;
        }
    }
}

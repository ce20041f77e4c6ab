/*
 * Immutable event carrying a currency variant string that cannot change after construction.
 */
namespace Analytics.Events.FVC
{
    public class ExperimentPriceTier2EuroEvent: IEvent
    {
        public ExperimentPriceTier2EuroEvent(string currencyVariant)
        {
            CurrencyVariant = currencyVariant;
        }

        public string CurrencyVariant { get; }
    }
}

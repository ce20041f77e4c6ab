/*
 * Prefixes the given logo variant with 6_v2_, so "x" becomes "6_v2_x" and null yields just the
 * prefix.
 */
namespace Analytics.Events.FVC
{
    public class ExperimentWatermarkOnAppStartEvent : IEvent
    {
        public ExperimentWatermarkOnAppStartEvent(string variantLogo)
        {
            VariantLogo = "6_v2_"+ variantLogo;
        }

        public string VariantLogo { get; }
    }
}

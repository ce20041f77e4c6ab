/*
 * Two-variant experiment, subscription versus paid, that passes its variants, croupier, storage
 * and converter to the Experiment base along with the storage key "subscription".
 */
using Toggling.Experiments;

namespace RalsaBex.Tools.Experiment.Subscription
{
    public enum SubscriptionExperimentVariants
    {
        Subscription,
        Paid
    }

    public class SubscriptionExperiment : Experiment<IExperimentVariants<SubscriptionExperimentVariants>, SubscriptionExperimentVariants>
    {
        private const string StorageKey = "subscription";

        /// <summary>
        /// Adds no behaviour of its own; the class only forwards its arguments to the base.
        /// </summary>
        public SubscriptionExperiment(
            IExperimentVariants<SubscriptionExperimentVariants> variants,
            ICroupier<SubscriptionExperimentVariants> croupier,
            IExperimentVariantStorage storage,
            IVariantsStringConverter<SubscriptionExperimentVariants> converter) :
            base(variants, croupier, storage, converter, StorageKey)
        {
        }
    }
}

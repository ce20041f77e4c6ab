/*
 * Two-variant experiment, trial versus paid, built like SubscriptionExperiment but stored under
 * the key "trial"; it hands every dependency to the Experiment base.
 */
using Toggling.Experiments;

namespace RalsaBex.Tools.Experiment.Trial
{
    public enum TrialExperimentVariants
    {
        Trial,
        Paid
    }

    public class TrialExperiment : Experiment<IExperimentVariants<TrialExperimentVariants>, TrialExperimentVariants>
    {
        private const string StorageKey = "trial";

        /// <summary>
        /// The constructor only forwards its arguments, with no extra logic.
        /// </summary>
        public TrialExperiment(
            IExperimentVariants<TrialExperimentVariants> variants,
            ICroupier<TrialExperimentVariants> croupier,
            IExperimentVariantStorage storage,
            IVariantsStringConverter<TrialExperimentVariants> converter) :
            base(variants, croupier, storage, converter, StorageKey)
        {
        }
    }
}

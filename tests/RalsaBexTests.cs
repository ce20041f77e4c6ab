/*
 * Tests the desktop side of licensing, settings and sales tracking. It covers Options kept in a
 * per-user registry key, the environment chosen by name, and the license managers that check a key
 * and react to the answer. It also covers the two sales-funnel state machines and their events,
 * plus the analytics and experiment plumbing. Every test starts from an empty registry key, which
 * the constructor deletes, and builds Options through NewOptions. Checker, Collector,
 * EnumVariants, LastCardCroupier and Storage are in-memory fakes that record what the code under
 * test asked of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Common.Statistics;
using Common.Tools;
using Common.Tools.License;
using GAnalytics;
using GAnalytics.Common;
using GAnalytics.Parameters;
using Microsoft.Win32;
using RalsaBex;
using RalsaBex.Models;
using RalsaBex.Statistics;
using RalsaBex.Tools.Experiment.Subscription;
using RalsaBex.Tools.Experiment.Trial;
using Stubs;
using Toggling.Experiments;
using Xunit;

// The tests share the registry key that Options keeps its settings under.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Backend.Tests
{
    public class RalsaBexTests
    {
        /// <summary>
        /// xUnit creates a new instance of the class for each test, so this runs before every test.
        /// Passing false makes a missing key no error.
        /// </summary>
        public RalsaBexTests()
        {
            Registry.CurrentUser.DeleteSubKeyTree(ConstantPaths.WorkDownloaderRegistryKey, false);
        }

        /// <summary>
        /// No finalizer of a test's Options may write to the registry during a later test.
        /// </summary>
        private static Options NewOptions()
        {
            var options = new Options();
            GC.SuppressFinalize(options);
            return options;
        }

        /// <summary>
        /// Returns the same validation result for any key and records each key it is asked about,
        /// so tests can count the checks.
        /// </summary>
        private class Checker : ILicenseChecker
        {
            private readonly KeyValidationResult _answer;
            public readonly List<string> CheckedKeys = new List<string>();

            public Checker(KeyValidationResult answer)
            {
                _answer = answer;
            }

            public KeyValidationResult CheckKey(string key, bool online)
            {
                CheckedKeys.Add(key);
                return _answer;
            }
        }

        /// <summary>
        /// Counts SendMessage calls; the premium license manager reports a refused licence through
        /// it.
        /// </summary>
        private class Collector : IStatisticsCollector
        {
            public int Messages;

            public void SendMessage()
            {
                Messages++;
            }
        }

        [Fact]
        public void OptionsReadBackWhatTheLastOneWrote()
        {
            var options = NewOptions();
            options.LicenseKey = "KEY-1";
            options.SuperSalePackLicenseKey = "SALE-1";
            options.PremiumPackActivated = true;
            options.PremiumPackAlreadyShownTimes = 3;
            options.SuperSalePackAlreadyShownTimes = 4;
            options.EnvironmentName = "Staging";
            // WriteToRegistry persists the values, and the next Options reads them from the key
            // when it is constructed.
            options.WriteToRegistry();

            var next = NewOptions();

            Assert.Equal("KEY-1", next.LicenseKey);
            Assert.Equal("SALE-1", next.SuperSalePackLicenseKey);
            Assert.True(next.PremiumPackActivated);
            Assert.Equal(3, next.PremiumPackAlreadyShownTimes);
            Assert.Equal(4, next.SuperSalePackAlreadyShownTimes);
            Assert.Equal("Staging", next.EnvironmentName);
            using (var key = Registry.CurrentUser.OpenSubKey(ConstantPaths.WorkDownloaderRegistryKey))
            {
                // The raw registry values must differ from the plain key and flag text, so these
                // two settings are stored in an encoded form.
                Assert.NotEqual("KEY-1", key.GetValue("LicenseKey"));
                Assert.NotEqual("True", key.GetValue("PremiumPackActivated"));
            }
        }

        [Fact]
        public void OptionsStartWithDefaultsAndFallBackToEnUs()
        {
            var options = NewOptions();

            Assert.Equal("", options.LicenseKey);
            Assert.False(options.PremiumPackActivated);
            Assert.Equal(0, options.PremiumPackAlreadyShownTimes);
            Assert.Equal("", options.EnvironmentName);
            Assert.Equal("en-US", options.CultureInfo.Name);
            // The key was deleted in the constructor and WriteToRegistry was not called. The GUID
            // value therefore shows that constructing Options on its own writes an identifier.
            using (var key = Registry.CurrentUser.OpenSubKey(ConstantPaths.WorkDownloaderRegistryKey))
            {
                Assert.True(Guid.TryParse((string)key.GetValue("GUID"), out _));
            }

            // An unknown culture name is written, but the next read yields en-US, so a bad stored
            // name does not make construction fail.
            options.UserCulture = "no-such-culture";
            options.WriteToRegistry();
            Assert.Equal("en-US", NewOptions().CultureInfo.Name);
        }

        [Fact]
        public void EnvironmentComesFromTheOptionsName()
        {
            var options = NewOptions();
            var provider = new EnvironmentProviderFVD(options);

            // The provider reads EnvironmentName on each call, and both empty and null mean
            // Production.
            Assert.Equal(ApplicationEnvironment.Production, provider.GetEnvironment());
            options.EnvironmentName = "Staging";
            Assert.Equal(ApplicationEnvironment.Staging, provider.GetEnvironment());
            options.EnvironmentName = null;
            Assert.Equal(ApplicationEnvironment.Production, provider.GetEnvironment());
            options.EnvironmentName = "staging";
            // The match is case-sensitive, and an unrecognized name throws instead of falling back
            // to a default.
            Assert.Throws<NotSupportedException>(() => provider.GetEnvironment());
        }

        [Fact]
        public void NotifierIsRaisedWhenThePackIsActivatedOnly()
        {
            var options = NewOptions();
            var raised = 0;
            new PremiumPackActivationNotifier(options).PremiumPackActivated += (s, e) => raised++;

            // Setting the flag to false raises nothing; only setting it to true raises the event.
            options.PremiumPackActivated = false;
            Assert.Equal(0, raised);
            options.PremiumPackActivated = true;
            Assert.Equal(1, raised);
        }

        [Fact]
        public void RefusedPremiumPackLicenceTurnsThePackOffOnceAndKeepsTheAnswer()
        {
            var options = NewOptions();
            options.LicenseKey = "KEY-1";
            options.PremiumPackActivated = true;
            // A default KeyValidationResult, with no flag set, still counts as a refusal.
            var checker = new Checker(new KeyValidationResult());
            var collector = new Collector();
            var activated = 0;
            var manager = new PremiumPackLicenseManager(options, checker, collector, () => activated++);
            var updated = 0;
            manager.LicenseUpdated += (s, e) => updated++;

            Assert.False(manager.EnsureLicenseIsValid());
            // The second call returns the kept answer without asking the checker again, so the
            // side effects below happen just once.
            Assert.False(manager.EnsureLicenseIsValid());

            Assert.Equal(new[] { "KEY-1" }, checker.CheckedKeys);
            // The refusal switches the pack off, sends one statistics message and raises
            // LicenseUpdated once. It keeps the stored key and does not call the activation
            // callback.
            Assert.False(options.PremiumPackActivated);
            Assert.Equal(1, collector.Messages);
            Assert.Equal(1, updated);
            Assert.Equal(0, activated);
            Assert.Equal("KEY-1", options.LicenseKey);
        }

        [Fact]
        public void RefusingStandInLeavesAnInactivePackOffWithoutAMessage()
        {
            var collector = new Collector();
            var options = NewOptions();
            // RefusingLicenseChecker comes from the stubs. With the pack already off at the start,
            // the refusal sends no message.
            var manager = new PremiumPackLicenseManager(options, new RefusingLicenseChecker(), collector, () => { });

            Assert.False(manager.EnsureLicenseIsValid());
            Assert.False(options.PremiumPackActivated);
            Assert.Equal(0, collector.Messages);
        }

        /// <summary>
        /// Either flag alone is enough, and each row sets exactly one of them.
        /// </summary>
        [Theory]
        [InlineData(true, false)]
        [InlineData(false, true)]
        public void BlackListedOrElsewhereActivatedKeyIsReplacedInTheRegistry(bool blackListed, bool onOtherPc)
        {
            var options = NewOptions();
            options.LicenseKey = "KEY-1";
            options.PremiumPackActivated = true;
            var collector = new Collector();
            var manager = new PremiumPackLicenseManager(options,
                new Checker(new KeyValidationResult { IsKeyBlackListed = blackListed, IsKeyActivatedOnOtherPc = onOtherPc }),
                collector, () => { });
            var updated = 0;
            manager.LicenseUpdated += (s, e) => updated++;

            Assert.False(manager.EnsureLicenseIsValid());

            var stored = NewOptions();
            // The key is replaced by 32 upper-case hex digits and written to the registry, because
            // a fresh Options reads the same value that the manager left in memory.
            Assert.Matches("^[0-9A-F]{32}$", stored.LicenseKey);
            Assert.Equal(options.LicenseKey, stored.LicenseKey);
            Assert.False(stored.PremiumPackActivated);
            Assert.Equal(1, updated);
            // Unlike the plain refusal, this path sends no statistics message.
            Assert.Equal(0, collector.Messages);
        }

        [Fact]
        public void SuperSalePackLicenceChecksItsOwnKey()
        {
            var options = NewOptions();
            options.LicenseKey = "KEY-1";
            options.SuperSalePackLicenseKey = "SALE-1";
            var checker = new Checker(new KeyValidationResult { IsKeyBlackListed = true });
            // This manager takes only the options and the checker, with no collector or callback.
            var manager = new SuperSalePackLicenseManager(options, checker);
            var updated = 0;
            manager.LicenseUpdated += (s, e) => updated++;

            Assert.False(manager.EnsureLicenseIsValid());
            Assert.False(manager.EnsureLicenseIsValid());

            // Only SuperSalePackLicenseKey is checked, once across both calls, and the premium key
            // is not.
            Assert.Equal(new[] { "SALE-1" }, checker.CheckedKeys);
            Assert.Equal(1, updated);
            // The blacklisted super-sale key is kept, whereas a blacklisted premium key is
            // replaced.
            Assert.Equal("SALE-1", options.SuperSalePackLicenseKey);
        }

        [Fact]
        public void PremiumPackFunnelRaisesTheOriginWhenLeftAndEachClick()
        {
            var machine = new PremiumPackSaleStateMachine();
            var raised = new List<string>();
            machine.PurchaseFormShownOnMainPageBanner += (s, e) => raised.Add("banner");
            machine.PayPalOneYearClickedOnTwoPricesWindow += (s, e) => raised.Add("paypal");
            machine.CardUnlimitedClickedOnTwoPricesWindow += (s, e) => raised.Add("card");

            // Clicking the banner only moves the machine. The banner event fires when the form is
            // then shown, naming where the form came from.
            machine.Fire(PremiumPackSaleStateMachine.Trigger.UserClickedBannerOnMainPage);
            Assert.Empty(raised);
            machine.Fire(PremiumPackSaleStateMachine.Trigger.PremiumPackPurchaseFormShown);
            machine.Fire(PremiumPackSaleStateMachine.Trigger.UserClickedPayPalOneYearButtonOnTwoPricesWindow);
            // Each click raises its event again, even a repeated one, and the machine stays in the
            // two-prices state.
            machine.Fire(PremiumPackSaleStateMachine.Trigger.UserClickedPayPalOneYearButtonOnTwoPricesWindow);
            machine.Fire(PremiumPackSaleStateMachine.Trigger.UserClickedCardUnlimitedButtonOnTwoPricesWindow);

            Assert.Equal(new[] { "banner", "paypal", "paypal", "card" }, raised);
            Assert.Equal(PremiumPackSaleStateMachine.State.TwoPricesPremiumPackShown, machine.CurrentState);
            // A trigger that the current state does not allow throws InvalidOperationException.
            Assert.Throws<InvalidOperationException>(
                () => machine.Fire(PremiumPackSaleStateMachine.Trigger.UserClickedCloseOnTrialWindow));
            // Closing the two-prices window returns the machine to Initial.
            machine.Fire(PremiumPackSaleStateMachine.Trigger.UserClickedCloseOnTwoPricesWindow);
            Assert.Equal(PremiumPackSaleStateMachine.State.Initial, machine.CurrentState);
        }

        [Fact]
        public void SubscriptionAndDownloadFasterWindowsRaiseTheEventsOfTheirOwnButtons()
        {
            var machine = new PremiumPackSaleStateMachine();
            var raised = new List<string>();
            machine.PaypalOneMonthClickedOnSubscriptionWindow += (s, e) => raised.Add("paypal month");
            machine.CardSixMonthsClickedOnSubscriptionWindow += (s, e) => raised.Add("card six months");
            machine.CardOneMonthClickedOnSubscriptionWindow += (s, e) => raised.Add("card month");
            machine.PaypalSixMonthsClickedOnSubscriptionWindow += (s, e) => raised.Add("paypal six months");
            machine.PayPalOneYearClickedOnTwoPricesWindowFromDownloadFasterBanner += (s, e) => raised.Add("paypal year");
            machine.CardUnlimitedClickedOnTwoPricesWindowFromDownloadFasterBanner += (s, e) => raised.Add("card unlimited");

            // Each close returns to a state from which the next form can be shown. Form-shown
            // triggers here raise nothing, only button clicks do, and the download-faster path
            // raises its own events for the same two buttons.
            foreach (var trigger in new[]
            {
                PremiumPackSaleStateMachine.Trigger.SubscriptionPremiumPackPurchaseFormShown,
                PremiumPackSaleStateMachine.Trigger.UserClickedPayPalOneMonthButtonOnSubscriptionWindow,
                PremiumPackSaleStateMachine.Trigger.UserClickedCardSixMonthsButtonOnSubscriptionWindow,
                PremiumPackSaleStateMachine.Trigger.UserClickedCloseOnSubscriptionWindow,
                PremiumPackSaleStateMachine.Trigger.SubscriptionRemoveBrandingPackPurchaseFormShown,
                PremiumPackSaleStateMachine.Trigger.UserClickedCardOneMonthButtonOnSubscriptionWindow,
                PremiumPackSaleStateMachine.Trigger.UserClickedPayPalSixMonthsButtonOnSubscriptionWindow,
                PremiumPackSaleStateMachine.Trigger.UserClickedCloseOnSubscriptionWindow,
                PremiumPackSaleStateMachine.Trigger.UserClickedDownloadFasterBanner,
                PremiumPackSaleStateMachine.Trigger.PremiumPackPurchaseFormShownFromDownloadFasterBanner,
                PremiumPackSaleStateMachine.Trigger.UserClickedPayPalOneYearButtonOnTwoPricesWindow,
                PremiumPackSaleStateMachine.Trigger.UserClickedCardUnlimitedButtonOnTwoPricesWindow
            })
                machine.Fire(trigger);

            Assert.Equal(new[]
            {
                "paypal month", "card six months", "card month", "paypal six months", "paypal year", "card unlimited"
            }, raised);
        }

        [Fact]
        public void SuperSaleFunnelIgnoresARepeatedBannerAndRaisesEachStep()
        {
            var machine = new SuperSalePackStateMachine();
            var raised = new List<string>();
            machine.SuperSaleBannerOnMainWindowShown += (s, e) => raised.Add("banner");
            machine.PurchaseFormShownOnMainPageBanner += (s, e) => raised.Add("form");
            machine.PayPalClickedOnSuperSaleWindow += (s, e) => raised.Add("paypal");
            machine.CardClickedOnSuperSaleWindow += (s, e) => raised.Add("card");

            // In the initial state a click is not allowed and throws.
            Assert.Throws<InvalidOperationException>(() => machine.Fire(SuperSalePackStateMachineTrigger.CardClicked));
            machine.Fire(SuperSalePackStateMachineTrigger.SuperSaleBannerOnMainWindowShown);
            // The second banner-shown trigger is accepted but raises no second event.
            machine.Fire(SuperSalePackStateMachineTrigger.SuperSaleBannerOnMainWindowShown);
            // The banner click raises nothing; showing the form afterwards raises the form event.
            machine.Fire(SuperSalePackStateMachineTrigger.BannerOnMainPageClicked);
            machine.Fire(SuperSalePackStateMachineTrigger.PurchaseFormOnMainPageBannerShown);
            machine.Fire(SuperSalePackStateMachineTrigger.PayPalClicked);
            machine.Fire(SuperSalePackStateMachineTrigger.CardClicked);
            // Repeated clicks each raise an event and keep the machine in SuperSalePackShown.
            machine.Fire(SuperSalePackStateMachineTrigger.CardClicked);

            Assert.Equal(new[] { "banner", "form", "paypal", "card", "card" }, raised);
            Assert.Equal(SuperSalePackStateMachine.State.SuperSalePackShown, machine.CurrentState);
        }

        [Fact]
        public void CollectorProviderBuildsTheChainOnce()
        {
            // Empty dictionaries are enough to build the chain.
            var provider = new VideoDuationConstraintAnalyticsCollectorProvider(
                new Dictionary<ApplicationEvents, Func<IParameter>>(),
                new Dictionary<ApplicationEvents, AnalyticsCollectorBase.ParamsFunc>());

            var collector = provider.GetInstance();

            Assert.IsType<CondititonAnalyticsSender>(collector);
            // The instance is built on the first call, and the same one is returned afterwards.
            Assert.Same(collector, provider.GetInstance());
        }

        [Fact]
        public void StatisticsSendersCreateANewSenderOnEachRead()
        {
            var senders = StatisticsSenders.Instance;

            Assert.NotNull(senders.PremiumPack);
            var quality = senders.Quality;
            Assert.NotNull(quality);
            // Quality gives a new sender on each read instead of a cached one.
            Assert.NotSame(quality, senders.Quality);
        }

        /// <summary>
        /// Lists every value of the enum and converts variants by name, so it serves as both the
        /// variant source and the string converter.
        /// </summary>
        private class EnumVariants<T> : IExperimentVariants<T>, IVariantsStringConverter<T>
        {
            public IEnumerable<T> Variants => Enum.GetValues(typeof(T)).Cast<T>();
            public string ConvertToString(T variant) => variant.ToString();
            public T ConvertFromString(string variant) => (T)Enum.Parse(typeof(T), variant);
        }

        /// <summary>
        /// Always deals the last variant and counts the calls, so a test can see whether an
        /// experiment dealt or reused a stored variant.
        /// </summary>
        private class LastCardCroupier<T> : ICroupier<T>
        {
            public int Deals;

            public T Deal(IEnumerable<T> variants)
            {
                Deals++;
                return variants.Last();
            }
        }

        private class Storage : Dictionary<string, string>, IExperimentVariantStorage
        {
            /// <summary>
            /// A missing key yields null, and in the test below that is when the experiment deals.
            /// </summary>
            public string GetVariant(string key) => TryGetValue(key, out var variant) ? variant : null;
            public void SetVariant(string key, string variant) => this[key] = variant;
        }

        [Fact]
        public void ExperimentsDealOnceAndKeepTheVariantUnderTheirOwnKey()
        {
            var storage = new Storage();
            var trialCroupier = new LastCardCroupier<TrialExperimentVariants>();
            var trial = new TrialExperiment(new EnumVariants<TrialExperimentVariants>(), trialCroupier, storage,
                new EnumVariants<TrialExperimentVariants>());
            var subscription = new SubscriptionExperiment(new EnumVariants<SubscriptionExperimentVariants>(),
                new LastCardCroupier<SubscriptionExperimentVariants>(), storage, new EnumVariants<SubscriptionExperimentVariants>());

            // Paid is the last value of both enums, so it is what the croupier dealt, and each
            // experiment stores it under its own key.
            Assert.Equal(TrialExperimentVariants.Paid, trial.Variant);
            Assert.Equal(SubscriptionExperimentVariants.Paid, subscription.Variant);
            Assert.Equal("Paid", storage["trial"]);
            Assert.Equal("Paid", storage["subscription"]);

            // Changing the stored value checks that experiments read it back.
            storage["trial"] = "Trial";
            var again = new TrialExperiment(new EnumVariants<TrialExperimentVariants>(), trialCroupier, storage,
                new EnumVariants<TrialExperimentVariants>());
            // The new experiment reads Trial from storage without dealing, so Deals stays 1. The
            // first instance also reports Trial, so Variant follows what is in storage.
            Assert.Equal(TrialExperimentVariants.Trial, again.Variant);
            Assert.Equal(TrialExperimentVariants.Trial, trial.Variant);
            Assert.Equal(1, trialCroupier.Deals);
        }
    }
}

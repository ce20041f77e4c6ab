/*
 * Turns application analytics events into Google Analytics Measurement Protocol hits and posts
 * them without waiting for the answer. Send matches the event's runtime type and picks a tracking
 * ID, a category, an action and an optional label. It passes these to SendGoogleAnalyticsEvent,
 * which builds the request content, starts the POST and records the task in a list guarded by a
 * lock. A continuation removes each task once it finishes, and HandleApplicationShutdown waits a
 * bounded time on whatever is still listed. Some purchase-form events are reported only once per
 * session ID, tracked in a second list that lives as long as the sender.
 */
using Analytics.Events;
using Analytics.Events.FVC;
using Analytics.Events.FVD;
using Analytics.Events.ProductUpdater;
using Common.Tools;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace Analytics.Google
{
    /// <summary>
    /// Plays both the sender and shutdown-handler roles, so the same instance that starts requests
    /// can also wait for them when the application exits.
    /// </summary>
    public class GoogleAnalyticsSender : IAnalyticsSender, IApplicationShutdownHandler
    {
        /// <summary>
        /// Every hit is posted to this one collect endpoint, whatever its tracking ID. The tracking
        /// ID travels in the request content, not in the URL.
        /// </summary>
        private const string GoogleAnalyticsApiUrl = "http://www.google-analytics.com/collect";

        /// <summary>
        /// Supplied by the caller and shared by every request. This class never disposes it, so its
        /// lifetime belongs to whoever created it.
        /// </summary>
        private readonly HttpClient _httpClient;
        /// <summary>
        /// Sent with every hit, so all events from this instance are attributed to the same client.
        /// </summary>
        private readonly string _clientId;

        /// <summary>
        /// The tracking IDs choose which property a hit is recorded in. The switch in Send routes
        /// each event family to one of these.
        /// </summary>
        private const string GoldPackSalesPipeline = "UA-00000000-1";
        private const string FvcExperimentsTrackingId = "UA-00000000-2";
        private const string FvdPremiumPackTrackingId = "UA-00000000-3";
        private const string FvdExperimentsTrackingId = "UA-00000000-4";
        private const string FvdStatTrackingId = "UA-00000000-5";
        private const string ProductUpdaterTrackingId = "UA-00000000-6";
        /// <summary>
        /// The remaining string constants are category names. The strings written inline in Send
        /// and the helpers serve as actions and labels.
        /// </summary>
        private const string NPS = "NPS";
        private const string CommonActivationWindow = "Common Activation Window";
        private const string WatermarkExperiment = "A/B_Test_Video_logo";
        private const string SpeedPack = "Speed Pack";
        private const string WebPack = "Web Pack";
        private const string LicenseServerStatusInaccessibility = "License Server Status Inaccessibility";
        private const string SalesPipeline = "Sales Pipeline";
        private const string CustomWatermark = "Custom Watermark";
        private const string Tier2PriceEuro = "A/B_Test_Tier_2_price_euro";
        private const string ReactivateKey = "ReactivationKey";
        private const string ParsingErrors = "ParsingErrors";
        private const string DecelerationExperiment = "A/B_Test_Deceleration_Paid_vs_Free";
        private const string Download = "Download";
        private const string Deceleration = "Deceleration";
        private const string PremiumPack = "Premium Pack";
        private const string PremiumConversion = "Premium Conversion";
        private const string RemoveBranding = "Remove Branding";
        private const string PushOffer = "Push offer";
        private const string DDL = "DDL";
        private const string Gift = "Gift_Web_Pack";
        private const string TrialExperiment = "A/B_Test_Trial_vs_Paid";
        private const string SubscriptionExperiment = "A/B_Test_Subscription_vs_Paid";
        private const string Trial = "Trial";
        private const string Subscription = "Subscription";
        private const string BusinessUsers = "Business users";
        /// <summary>
        /// Holds requests that have started but whose continuation has not run yet. Every access
        /// goes through _locker, because continuations can run on threads other than the caller's.
        /// </summary>
        private readonly List<Task> _runningRequests = new List<Task>();
        /// <summary>
        /// Holds session IDs for which a once-per-session event was already reported. Entries are
        /// added and never removed, so the check spans the whole lifetime of this instance.
        /// </summary>
        private readonly List<Guid> _sellingSessionIds = new List<Guid>();
        private readonly object _locker = new object();

        public GoogleAnalyticsSender(HttpClient httpClient, string clientId)
        {
            // The client is only used here, never configured, so base address, timeout and headers
            // are whatever the caller set up.
            _httpClient = httpClient;
            _clientId = clientId;
        }

        /// <summary>
        /// Gives in-flight hits up to ten seconds to finish before the process goes away. With no
        /// pending requests, the wait returns at once.
        /// </summary>
        public void HandleApplicationShutdown()
        {
            try
            {
                lock (_locker)
                {
                    // The snapshot is waited on while the lock is held, so AddRunningRequest and
                    // RemoveRunningRequest calls on other threads block until this returns. On
                    // timeout WaitAll returns false and cancels nothing. If any request faulted or
                    // was cancelled it throws, and the catch below swallows that so shutdown
                    // carries on.
                    Task.WaitAll(_runningRequests.ToArray(), TimeSpan.FromSeconds(10));
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns true when this sender maps the event's type, even when a once-per-session check
        /// suppresses the hit. Returns false for any other type, and also for null, because type
        /// patterns never match null. True does not mean the request succeeded, since hits are only
        /// started here. Cases are tested in order, so if one listed event type derives from
        /// another, the earlier case wins.
        /// </summary>
        public bool Send(IEvent @event)
        {
            switch (@event)
            {
                case FeedbackSentEvent feedbackSentEvent:
                    // The rating's string form becomes the label, so the same NPS category and
                    // action carry the score.
                    SendGoogleAnalyticsEvent(GoldPackSalesPipeline, NPS, "send_feedback", feedbackSentEvent.Rate.ToString());
                    break;
                case FeedbackBannerClosedEvent _:
                    // Banner and share events without data are sent with no label, as are all the
                    // other cases that pass only three arguments.
                    SendGoogleAnalyticsEvent(GoldPackSalesPipeline, NPS, "close_banner");
                    break;
                case FeedbackBannerShownEvent _:
                    SendGoogleAnalyticsEvent(GoldPackSalesPipeline, NPS, "show_banner");
                    break;
                case ShareWithFriendsBannerShownEvent _:
                    SendGoogleAnalyticsEvent(GoldPackSalesPipeline, NPS, "show_share_banner");
                    break;
                case ShareWithFriendsSocialButtonClickEvent shareWithFriendsSocialButtonClickEvent:
                    SendGoogleAnalyticsEvent(GoldPackSalesPipeline, NPS, "click_share", shareWithFriendsSocialButtonClickEvent.SocialNetwork);
                    break;
                case LicenseKeyActivatedInCommonActivationWindowEvent _:
                    SendGoogleAnalyticsEvent(GoldPackSalesPipeline, CommonActivationWindow, "activation");
                    break;
                case CommonActivationWindowClosedEvent _:
                    SendGoogleAnalyticsEvent(GoldPackSalesPipeline, CommonActivationWindow, "close_window");
                    break;
                case ToolbarActivateKeyButtonClickedEvent _:
                    SendGoogleAnalyticsEvent(GoldPackSalesPipeline, CommonActivationWindow, "show_window");
                    break;
                case ExperimentWatermarkOnAppStartEvent experimentWatermarkOnAppStartEvent:
                    // Experiment events put the variant or case name in the action slot and send
                    // no label, so the experiment category alone identifies the test.
                    SendGoogleAnalyticsEvent(FvcExperimentsTrackingId, WatermarkExperiment, experimentWatermarkOnAppStartEvent.VariantLogo);
                    break;
                case ExperimentWatermarkOnAppFirstStartEvent experimentWatermarkOnAppFirstStartEvent:
                    SendGoogleAnalyticsEvent(FvcExperimentsTrackingId, WatermarkExperiment, experimentWatermarkOnAppFirstStartEvent.CaseName);
                    break;
                case GiraffeGoldPackShowFormEvent giraffeGoldPackShowFormEvent:
                    // Only the first guarded event for a given session ID is sent. Later ones skip
                    // the hit but still reach return true.
                    if (!NeedToSendEvent(giraffeGoldPackShowFormEvent))
                        break;
                    SendGoogleAnalyticsEvent(GoldPackSalesPipeline, SalesPipeline, "sale_gold", "show_gold_purchase_form_85%");
                    break;
                case GiraffeGoldPackPayPalClickEvent _:
                    // The payment-click cases are not deduplicated, so every click in a session
                    // produces a hit.
                    SendGoogleAnalyticsEvent(GoldPackSalesPipeline, SalesPipeline, "sale_gold", "paypal_85%");
                    break;
                case GiraffeGoldPackFastSpringClickEvent _:
                    SendGoogleAnalyticsEvent(GoldPackSalesPipeline, SalesPipeline, "sale_gold", "card_85%");
                    break;
                case GiraffeSpeedPackShowFormEvent _:
                    SendGoogleAnalyticsEvent(GoldPackSalesPipeline, SpeedPack, "sale_speed_pack", "show_speed_pack_purchase_form_45%");
                    break;
                case GiraffeSpeedPackSaleEvent giraffeSpeedPackSaleEvent:
                    SendGoogleAnalyticsEvent(GoldPackSalesPipeline, SpeedPack, "sale_speed_pack", giraffeSpeedPackSaleEvent.CodePaymentSystem);
                    break;
                case GiraffeWebPackShowFormEvent _:
                    SendGoogleAnalyticsEvent(GoldPackSalesPipeline, WebPack, "sale_web_pack", "show_web_pack_purchase_form");
                    break;
                case GiraffeWebPackSaleEvent giraffeWebPackSaleEvent:
                    SendGoogleAnalyticsEvent(GoldPackSalesPipeline, WebPack, "sale_web_pack", giraffeWebPackSaleEvent.CodePaymentSystem);
                    break;
                case LicenseServerStatusInaccessibilityEvent _:
                    SendGoogleAnalyticsEvent(GoldPackSalesPipeline, LicenseServerStatusInaccessibility, "host_server_changed_v2");
                    break;
                // This and the show-form cases below share one session list with the case above.
                // For example, after a form opened from the menu is reported for session A, a form
                // opened from a DVD in session A is dropped.
                case GoldPackShowPurchaseFromMenuEvent goldPackShowPurchaseFromMenuEvent:
                    if (!NeedToSendEvent(goldPackShowPurchaseFromMenuEvent))
                        break;
                    SendGoogleAnalyticsEvent(GoldPackSalesPipeline, SalesPipeline, "show_gold_purchase_form", "2_prices_help");
                    break;
                case GoldPackShowPurchaseFromAdsEvent goldPackShowPurchaseFromAdsEvent:
                    if (!NeedToSendEvent(goldPackShowPurchaseFromAdsEvent))
                        break;
                    SendGoogleAnalyticsEvent(GoldPackSalesPipeline, SalesPipeline, "show_gold_purchase_form", "2_prices_main_banner_install");
                    break;
                case GoldPackShowPurchaseFromDvdEvent goldPackShowPurchaseFromDvdEvent:
                    if (!NeedToSendEvent(goldPackShowPurchaseFromDvdEvent))
                        break;
                    SendGoogleAnalyticsEvent(GoldPackSalesPipeline, SalesPipeline, "show_gold_purchase_form", "2_prices_DVD");
                    break;
                case GoldPackShowPurchaseFromConversionEvent goldPackShowPurchaseFromConversionEvent:
                    if (!NeedToSendEvent(goldPackShowPurchaseFromConversionEvent))
                        break;
                    SendGoogleAnalyticsEvent(GoldPackSalesPipeline, SalesPipeline, "show_gold_purchase_form", "2_prices_conversion");
                    break;
                case GoldPackShowPurchaseEvent goldPackShowPurchaseEvent:
                    if (!NeedToSendEvent(goldPackShowPurchaseEvent))
                        break;
                    // The generic show-purchase case sends no label, unlike the origin-specific
                    // cases above it.
                    SendGoogleAnalyticsEvent(GoldPackSalesPipeline, SalesPipeline, "show_gold_purchase_form");
                    break;
                case GoldPackShowPurchaseFromCustomWatermarkEvent goldPackShowPurchaseFromCustomWatermarkEvent:
                    if (!NeedToSendEvent(goldPackShowPurchaseFromCustomWatermarkEvent))
                        break;
                    // This case is also once per session and shares the list, even though it
                    // reports under the Custom Watermark category.
                    SendGoogleAnalyticsEvent(GoldPackSalesPipeline, CustomWatermark, "show_purchase_form");
                    break;
                case CustomWatermarkShowBannerEvent _:
                    SendGoogleAnalyticsEvent(GoldPackSalesPipeline, CustomWatermark, "show_banner");
                    break;
                case GoldPackFastSpringOneYearClickEvent goldPackFastSpringOneYearClickEvent:
                    // The category comes from the event's custom-watermark flag. The action
                    // encodes the plan and the label the payment route; the three cases below
                    // follow the same pattern.
                    SendGoogleAnalyticsEvent(GoldPackSalesPipeline, GetCategoryForCustomWatermarkTaggedEvent(goldPackFastSpringOneYearClickEvent), "gold_9_price_selected", "card");
                    break;
                case GoldPackFastSpringUnlimitedClickEvent goldPackFastSpringUnlimitedClickEvent:
                    SendGoogleAnalyticsEvent(GoldPackSalesPipeline, GetCategoryForCustomWatermarkTaggedEvent(goldPackFastSpringUnlimitedClickEvent), "gold_19_price_selected", "card");
                    break;
                case GoldPackPayPalOneYearClickEvent goldPackPayPalOneYearClickEvent:
                    SendGoogleAnalyticsEvent(GoldPackSalesPipeline, GetCategoryForCustomWatermarkTaggedEvent(goldPackPayPalOneYearClickEvent), "gold_9_price_selected", "paypal");
                    break;
                case GoldPackPayPalUnlimitedClickEvent goldPackPayPalUnlimitedClickEvent:
                    SendGoogleAnalyticsEvent(GoldPackSalesPipeline, GetCategoryForCustomWatermarkTaggedEvent(goldPackPayPalUnlimitedClickEvent), "gold_19_price_selected", "paypal");
                    break;
                case ExperimentPriceTier2EuroEvent euroTier2ExperimentEvent:
                    SendGoogleAnalyticsEvent(FvcExperimentsTrackingId, Tier2PriceEuro, euroTier2ExperimentEvent.CurrencyVariant);
                    break;
                case ReactivateKeyShowEvent _:
                    // The three reactivation outcomes share one category and differ only by
                    // action.
                    SendGoogleAnalyticsEvent(GoldPackSalesPipeline, ReactivateKey, "show_button");
                    break;
                case ReactivateKeySuccessEvent _:
                    SendGoogleAnalyticsEvent(GoldPackSalesPipeline, ReactivateKey, "show_success");
                    break;
                case ReactivateKeyFailedEvent _:
                    SendGoogleAnalyticsEvent(GoldPackSalesPipeline, ReactivateKey, "show_fail");
                    break;
                case YoutubeParsingFailedEvent failedYouTubeEvent:
                    // The URL that failed to parse is sent as the label.
                    SendGoogleAnalyticsEvent(FvdPremiumPackTrackingId, ParsingErrors, "parse", failedYouTubeEvent.ErrorUrl);
                    break;
                case ExperimentDecelerationOnAppFirstStartEvent experimentDecelerationOnAppFirstStartEvent:
                    // The three first-start experiments report to the FVD experiments property,
                    // with the variant as the action.
                    SendGoogleAnalyticsEvent(FvdExperimentsTrackingId, DecelerationExperiment, experimentDecelerationOnAppFirstStartEvent.Variant);
                    break;
                case ExperimentTrialOnAppFirstStartEvent experimentTrialOnAppFirstStartEvent:
                    SendGoogleAnalyticsEvent(FvdExperimentsTrackingId, TrialExperiment, experimentTrialOnAppFirstStartEvent.Variant);
                    break;
                case ExperimentSubscriptionOnAppFirstStartEvent experimentSubscriptionOnAppFirstStartEvent:
                    SendGoogleAnalyticsEvent(FvdExperimentsTrackingId, SubscriptionExperiment, experimentSubscriptionOnAppFirstStartEvent.Variant);
                    break;
                case MaxDownloadsCountAtSameTimeEvent maxDownloadsCountAtSameTimeEvent:
                    // The count's string form is the label under a fixed download action.
                    SendGoogleAnalyticsEvent(FvdStatTrackingId, Download, "download", maxDownloadsCountAtSameTimeEvent.Count.ToString());
                    break;
                case PremiumPackShowPurchaseFormEvent premiumPackShowPurchaseFormEvent:
                    // Handed to a helper, because both the category and the label depend on where
                    // the form was opened.
                    SendPremiumPackShowPurchaseFormEvent(premiumPackShowPurchaseFormEvent);
                    break;
                case RemoveBrandingShowPurchaseFormEvent removeBrandingShowPurchaseFormEvent:
                    // Each event sends two hits: one under Remove Branding with the event origin
                    // as label, and a parallel one under Trial. The premium pack helpers do the
                    // same.
                    SendGoogleAnalyticsEvent(FvdPremiumPackTrackingId, RemoveBranding, "show_purchase_form", removeBrandingShowPurchaseFormEvent.EventOrigin);
                    SendGoogleAnalyticsEvent(FvdPremiumPackTrackingId, Trial, "show_paid_banner", "remove_branding");
                    break;
                case PremiumPackOneYearClickEvent premiumPackOneYearClickEvent:
                    SendPremiumPackOneYearClickEvent(premiumPackOneYearClickEvent);
                    break;
                case PremiumPackUnlimitedClickEvent premiumPackUnlimitedClickEvent:
                    SendPremiumPackUnlimitedClickEvent(premiumPackUnlimitedClickEvent);
                    break;
                case RemoveBrandingOneYearClickEvent removeBrandingOneYearClickEvent:
                    // Both the Remove Branding hit and the Trial hit carry the same payment method
                    // label.
                    SendGoogleAnalyticsEvent(FvdPremiumPackTrackingId, RemoveBranding, "remove_branding_9_price_selected", removeBrandingOneYearClickEvent.PaymentMethod);
                    SendGoogleAnalyticsEvent(FvdPremiumPackTrackingId, Trial, "click_paid_one_year", removeBrandingOneYearClickEvent.PaymentMethod);
                    break;
                case RemoveBrandingUnlimitedClickEvent removeBrandingUnlimitedClickEvent:
                    SendGoogleAnalyticsEvent(FvdPremiumPackTrackingId, RemoveBranding, "remove_branding_19_price_selected", removeBrandingUnlimitedClickEvent.PaymentMethod);
                    SendGoogleAnalyticsEvent(FvdPremiumPackTrackingId, Trial, "click_paid_unlimited", removeBrandingUnlimitedClickEvent.PaymentMethod);
                    break;
                case ShowGiftPopupFromTrayEvent _:
                    SendGoogleAnalyticsEvent(FvcExperimentsTrackingId, Gift, "show_tray_popup");
                    break;
                case RunFvcWithGiftEvent _:
                    SendGoogleAnalyticsEvent(FvcExperimentsTrackingId, Gift, "click_tray_popup");
                    break;
                case CloseGiftPopupByCrossEvent _:
                    SendGoogleAnalyticsEvent(FvcExperimentsTrackingId, Gift, "close_tray_popup");
                    break;
                case CustomProductUpdaterEvent customProductUpdaterEvent:
                    // The category and action come straight from the event, so this sender adds no
                    // mapping of its own and sends no label.
                    SendGoogleAnalyticsEvent(ProductUpdaterTrackingId, customProductUpdaterEvent.Category, customProductUpdaterEvent.Action);
                    break;
                case ShowPushOfferEvent _:
                    SendGoogleAnalyticsEvent(GoldPackSalesPipeline, PushOffer, "show_offer");
                    break;
                case ClickOnPushOfferEvent _:
                    SendGoogleAnalyticsEvent(GoldPackSalesPipeline, PushOffer, "click_offer");
                    break;
                case CloseByCrossPushOfferEvent _:
                    SendGoogleAnalyticsEvent(GoldPackSalesPipeline, PushOffer, "close_offer");
                    break;
                case DefaultCardPaymentLinkGeneratedEvent _:
                    // The two default-link cases differ only in the label naming the payment
                    // route.
                    SendGoogleAnalyticsEvent(GoldPackSalesPipeline, DDL, "default_link", "card");
                    break;
                case DefaultPaypalPaymentLinkGeneratedEvent _:
                    SendGoogleAnalyticsEvent(GoldPackSalesPipeline, DDL, "default_link", "paypal");
                    break;
                case GiftPopupWindowShownEvent _:
                    SendGoogleAnalyticsEvent(FvcExperimentsTrackingId, Gift, "show_success_activation");
                    break;
                case ExperimentGiftOnFirstStartEvent experimentGiftOnFirstStartEvent:
                    SendGoogleAnalyticsEvent(FvcExperimentsTrackingId, Gift, experimentGiftOnFirstStartEvent.Variant);
                    break;
                case TrialShowBannerEvent trialShowBannerEvent:
                    // The trial banner and register cases label the hit with the event's source.
                    SendGoogleAnalyticsEvent(FvdPremiumPackTrackingId, Trial, "show_trial_banner", trialShowBannerEvent.Source);
                    break;
                case TrialClickRegisterEvent trialClickRegisterEvent:
                    SendGoogleAnalyticsEvent(FvdPremiumPackTrackingId, Trial, "click_trial_register", trialClickRegisterEvent.Source);
                    break;
                case BusinessUserDetectEvent businessUserEvent:
                    // Here the user type is the action and the computer-count text is the label.
                    SendGoogleAnalyticsEvent(FvcExperimentsTrackingId, BusinessUsers, businessUserEvent.TypeOfUser, businessUserEvent.CountComputersInfo);
                    break;
                case ClickPaidOneYearEvent clickPaidOneYearEvent:
                    SendGoogleAnalyticsEvent(FvdPremiumPackTrackingId, Subscription, "click_paid_one_year", clickPaidOneYearEvent.PaymentSystem);
                    break;
                case ClickPaidUnlimitedEvent clickPaidUnlimitedEvent:
                    SendGoogleAnalyticsEvent(FvdPremiumPackTrackingId, Subscription, "click_paid_unlimited", clickPaidUnlimitedEvent.PaymentSystem);
                    break;
                case ClickSubscriptionOneMonthEvent clickSubscriptionOneMonthEvent:
                    SendGoogleAnalyticsEvent(FvdPremiumPackTrackingId, Subscription, "click_subscr_1_month", clickSubscriptionOneMonthEvent.PaymentSystem);
                    break;
                case ClickSubscriptionSixMonthsEvent clickSubscriptionSixMonthsEvent:
                    SendGoogleAnalyticsEvent(FvdPremiumPackTrackingId, Subscription, "click_subscr_6_months", clickSubscriptionSixMonthsEvent.PaymentSystem);
                    break;
                case ShowPaidOfferEvent showPaidOfferEvent:
                    // The offer-shown cases label the hit with the pack name, while the click
                    // cases above label it with the payment system.
                    SendGoogleAnalyticsEvent(FvdPremiumPackTrackingId, Subscription, "show_paid_banner", showPaidOfferEvent.PackName);
                    break;
                case ShowSubscriptionOfferEvent showSubscriptionOfferEvent:
                    SendGoogleAnalyticsEvent(FvdPremiumPackTrackingId, Subscription, "show_subscr_banner", showSubscriptionOfferEvent.PackName);
                    break;
                // Unmapped events send nothing and signal that to the caller.
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Records the session ID the first time it is seen and reports whether this was the first
        /// time. For example, IDs A, A, B return true, false, true. The list is searched linearly
        /// and grows by one entry per new session.
        /// </summary>
        private bool NeedToSendEvent(IOnceTimeHandledEvent purchaseEvent)
        {
            if (_sellingSessionIds.Contains(purchaseEvent.LastSessionId))
            {
                return false;
            }
            else
            {
                _sellingSessionIds.Add(purchaseEvent.LastSessionId);
                return true;
            }
        }

        /// <summary>
        /// Sends one origin-specific hit and then a Trial hit, whatever the origin. The
        /// download-faster banner goes to Deceleration, premium conversion to Premium Conversion,
        /// and any other origin to Premium Pack. Both hits carry the payment method as label.
        /// </summary>
        private void SendPremiumPackUnlimitedClickEvent(PremiumPackUnlimitedClickEvent premiumPackUnlimitedClickEvent)
        {
            switch (premiumPackUnlimitedClickEvent.EventOrigin)
            {
                case PremiumPackEventOrigin.DownloadFasterBanner:
                    SendGoogleAnalyticsEvent(FvdPremiumPackTrackingId, Deceleration, "pay_selected_unlimited", premiumPackUnlimitedClickEvent.PaymentMethod);
                    break;
                case PremiumPackEventOrigin.SelectPremiumConversionFormat:
                    SendGoogleAnalyticsEvent(FvdPremiumPackTrackingId, PremiumConversion, "conversion_19_price_selected", premiumPackUnlimitedClickEvent.PaymentMethod);
                    break;
                default:
                    SendGoogleAnalyticsEvent(FvdPremiumPackTrackingId, PremiumPack, "premium_19_price_selected", premiumPackUnlimitedClickEvent.PaymentMethod);
                    break;
            }
            // Sent after the switch, so each unlimited click yields exactly two hits.
            SendGoogleAnalyticsEvent(FvdPremiumPackTrackingId, Trial, "click_paid_unlimited", premiumPackUnlimitedClickEvent.PaymentMethod);
        }

        /// <summary>
        /// Same shape as the unlimited variant but with one-year action names. Keep the two in step
        /// when changing origin handling.
        /// </summary>
        private void SendPremiumPackOneYearClickEvent(PremiumPackOneYearClickEvent premiumPackOneYearClickEvent)
        {
            switch (premiumPackOneYearClickEvent.EventOrigin)
            {
                case PremiumPackEventOrigin.DownloadFasterBanner:
                    SendGoogleAnalyticsEvent(FvdPremiumPackTrackingId, Deceleration, "pay_selected_one_year", premiumPackOneYearClickEvent.PaymentMethod);
                    break;
                case PremiumPackEventOrigin.SelectPremiumConversionFormat:
                    SendGoogleAnalyticsEvent(FvdPremiumPackTrackingId, PremiumConversion, "conversion_9_price_selected", premiumPackOneYearClickEvent.PaymentMethod);
                    break;
                default:
                    SendGoogleAnalyticsEvent(FvdPremiumPackTrackingId, PremiumPack, "premium_9_price_selected", premiumPackOneYearClickEvent.PaymentMethod);
                    break;
            }
            // Sent after the switch, so each one-year click yields exactly two hits.
            SendGoogleAnalyticsEvent(FvdPremiumPackTrackingId, Trial, "click_paid_one_year", premiumPackOneYearClickEvent.PaymentMethod);
        }

        /// <summary>
        /// Maps the origin to a category and label. There is no default branch, so an origin not
        /// listed here sends only the closing Trial hit.
        /// </summary>
        private void SendPremiumPackShowPurchaseFormEvent(PremiumPackEventWithOrigin premiumPackShowPurchaseFormEvent)
        {
            switch (premiumPackShowPurchaseFormEvent.EventOrigin)
            {
                case PremiumPackEventOrigin.Help:
                    SendGoogleAnalyticsEvent(FvdPremiumPackTrackingId, PremiumPack, "show_purchase_form", "2_prices_help");
                    break;
                case PremiumPackEventOrigin.Download:
                    SendGoogleAnalyticsEvent(FvdPremiumPackTrackingId, PremiumPack, "show_purchase_form", "2_prices_download");
                    break;
                case PremiumPackEventOrigin.MainPageBanner:
                    SendGoogleAnalyticsEvent(FvdPremiumPackTrackingId, PremiumPack, "show_purchase_form", "2_prices_install");
                    break;
                case PremiumPackEventOrigin.SelectSpeed:
                    SendGoogleAnalyticsEvent(FvdPremiumPackTrackingId, PremiumPack, "show_purchase_form", "2_prices_speed");
                    break;
                case PremiumPackEventOrigin.SelectPremiumConversionFormat:
                    // Conversion-format and download-faster origins report to their own categories
                    // instead of Premium Pack, and the download-faster hit has no label.
                    SendGoogleAnalyticsEvent(FvdPremiumPackTrackingId, PremiumConversion, "show_purchase_form", "2_prices");
                    break;
                case PremiumPackEventOrigin.DownloadFasterBanner:
                    SendGoogleAnalyticsEvent(FvdPremiumPackTrackingId, Deceleration, "show_purchase_form");
                    break;
            }
            // Always sent, whatever the origin, so the Trial category counts every premium form
            // shown.
            SendGoogleAnalyticsEvent(FvdPremiumPackTrackingId, Trial, "show_paid_banner", "premium");
        }

        /// <summary>
        /// Example: IsCustomWatermark true gives "Custom Watermark", and false gives "Sales
        /// Pipeline".
        /// </summary>
        private string GetCategoryForCustomWatermarkTaggedEvent(CustomWatermarkTaggedEvent @event)
        {
            if (!@event.IsCustomWatermark)
                return SalesPipeline;
            return CustomWatermark;
        }

        /// <summary>
        /// Builds the hit, starts the POST and returns without awaiting it, so Send never blocks on
        /// the network. A null label is handed to the builder as is.
        /// </summary>
        private void SendGoogleAnalyticsEvent(string trackingId, string category, string action, string label = null)
        {
            // The builder chain collects tracking ID, client ID, category, action and label into
            // the content posted below.
            HttpContent content = Build.HttpContentForGoogleAnalytics.WithTrackingId(trackingId)
                .WithClientId(_clientId)
                .WithCategory(category)
                .WithAction(action)
                .WithLabel(label);
            Task<HttpResponseMessage> runningRequestTask = _httpClient.PostAsync(GoogleAnalyticsApiUrl, content);
            // The task is registered before the continuation is attached. If the order were
            // reversed and the request finished at once, the removal could run before the add and
            // leave a finished task in the list for shutdown to wait on.
            AddRunningRequest(runningRequestTask);
            // The continuation disposes a received response and does the bookkeeping. Any
            // exception from a failed request stays on the task and is not passed on to callers
            // of Send.
            runningRequestTask.ContinueWith(
                task =>
                {
                    // Result is read only on success, because reading it on a faulted or cancelled
                    // task would throw inside the continuation.
                    if (task.Status == TaskStatus.RanToCompletion)
                        task.Result.Dispose();
                    // Runs on every outcome, so the list only holds requests whose continuation
                    // has not run yet.
                    RemoveRunningRequest(runningRequestTask);
                });
        }

        /// <summary>
        /// Runs under the same lock as removal and the shutdown wait, so the list is never changed
        /// while another thread reads it.
        /// </summary>
        private void AddRunningRequest(Task task)
        {
            lock (_locker)
            {
                _runningRequests.Add(task);
            }
        }

        private void RemoveRunningRequest(Task task)
        {
            lock (_locker)
            {
                // Removal does nothing for a task that is not in the list.
                if (_runningRequests.Contains(task))
                {
                    _runningRequests.Remove(task);
                }
            }
        }
    }
}

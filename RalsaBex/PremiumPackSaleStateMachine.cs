/*
 * Tracks a user's path from a sales entry point to a purchase form and on to the payment button
 * they press, and turns that path into .NET events. Callers report each UI action by passing a
 * Trigger to Fire. A Stateless state machine, whose state lives in CurrentState, checks the
 * trigger against the current state and moves on. When a "clicked" state is left for a form state,
 * it raises the event naming where the form was opened from. Re-entering a form state with a
 * button trigger raises the event for that button. Every form state returns to Initial on its
 * close trigger, which raises nothing.
 */
using System;
using Stateless;

namespace RalsaBex {
 
  /// <summary>
  /// Holds one sales flow at a time in a single CurrentState. Form states do not accept click
  /// triggers, so a new entry point can start only after the open form is closed back to Initial.
  /// The one exception is UserSelectLimitedSpeed on the two-prices premium form, which is absorbed
  /// by re-entry.
  /// </summary>
  public class PremiumPackSaleStateMachine : IPremiumPackSaleStateMachine
  {
    /// <summary>
    /// States fall into three groups. The "Clicked" states record which entry point was used and
    /// wait for a form to open. The "Shown" states stand for an open purchase form and absorb
    /// button clicks by re-entry. The popup state sits between a download click and either a form
    /// or a return to Initial.
    /// </summary>
    public enum State
    {
      /// <summary>
      /// Listed first, so it has value 0. That makes it what CurrentState holds before anything is
      /// fired, and Stateless reads the starting state through the getter given in the constructor.
      /// </summary>
      Initial,
      BannerOnMainPageClicked,
      GetPremiumOnHelpClicked,
      RemoveBrandingOnHelpClicked,
      RemoveBrandingOnPopupClicked,
      RemoveBrandingOnPlateClicked,
      BannerOnDownloadClicked,
      DownloadFasterBannerClicked,
      BannerOnSelectSpeedClicked,
      /// <summary>
      /// The only state that accepts PremiumConversionPackPurchaseFormShown, so the conversion
      /// two-prices form can be reached only through it.
      /// </summary>
      PremiumConversionFormatClicked,

      TwoPricesPremiumPackShown,
      TwoPricesRemoveBrandingShown,
      TrialPremiumPackShown,
      TrialRemoveBrandingPackShown,
      SubscriptionPremiumPackShown,
      SubscriptionRemoveBrandingPackShown,
      /// <summary>
      /// Entered either straight from Initial or from DownloadFasterBannerClicked; only the second
      /// path raises PurchaseFormShownOnDownloadFasterBanner.
      /// </summary>
      TwoPricesPremiumPackShownFromDownloadFasterBanner,
      /// <summary>
      /// Reachable only from PremiumConversionFormatClicked. Initial can enter each of the other
      /// seven form states directly.
      /// </summary>
      TwoPricesPremiumConversionPackShown,

      /// <summary>
      /// Entered when the download button on the select-quality form is reported in Initial; it
      /// leads on to a premium form or back to Initial.
      /// </summary>
      VideoDurationConstraintPopupShown
    }

    /// <summary>
    /// Triggers come in three groups that match the states: clicks on entry points, reports that a
    /// given form has been shown, and clicks inside an open form. Firing a trigger the current
    /// state has not permitted is rejected by Stateless, by default with an
    /// InvalidOperationException.
    /// </summary>
    public enum Trigger
    {
      UserClickedBannerOnMainPage,
      UserClickedGetPremiumPackOnHelp,
      UserClickedRemoveBrandingOnHelp,
      UserClickedRemoveBrandingOnPopup,
      UserClickedRemoveBrandingOnPlate,
      UserClickedBannerOnDownload,
      UserClickedDownloadFasterBanner,
      UserClickedPremiumConversionFormat,
      /// <summary>
      /// Accepted from Initial, and as a re-entry in BannerOnSelectSpeedClicked and
      /// TwoPricesPremiumPackShown, so repeated speed selections in those states are not rejected.
      /// </summary>
      UserSelectLimitedSpeed,

      /// <summary>
      /// These triggers choose the form type. The state they leave decides which entry-point event,
      /// if any, is raised; from Initial none is.
      /// </summary>
      PremiumPackPurchaseFormShown,
      RemoveBrandingPurchaseFormShown,
      TrialPremiumPackPurchaseFormShown,
      TrialRemoveBrandingPackPurchaseFormShown,
      SubscriptionPremiumPackPurchaseFormShown,
      SubscriptionRemoveBrandingPackPurchaseFormShown,
      PremiumPackPurchaseFormShownFromDownloadFasterBanner,
      /// <summary>
      /// Permitted only in PremiumConversionFormatClicked.
      /// </summary>
      PremiumConversionPackPurchaseFormShown,

      /// <summary>
      /// These four two-prices button triggers are shared by all four two-prices states, and the
      /// event they raise depends on the state they re-enter. For example,
      /// UserClickedCardOneYearButtonOnTwoPricesWindow raises CardOneYearClickedOnTwoPricesWindow
      /// in TwoPricesPremiumPackShown but CardOneYearClickedOnRemoveBrandingTwoPricesWindow in
      /// TwoPricesRemoveBrandingShown.
      /// </summary>
      UserClickedPayPalOneYearButtonOnTwoPricesWindow,
      UserClickedCardOneYearButtonOnTwoPricesWindow,
      UserClickedPayPalUnlimitedButtonOnTwoPricesWindow,
      /// <summary>
      /// The four subscription button triggers are accepted by both subscription states and raise
      /// the same events in either.
      /// </summary>
      UserClickedCardSixMonthsButtonOnSubscriptionWindow,
      UserClickedPayPalOneMonthButtonOnSubscriptionWindow,
      UserClickedCardOneMonthButtonOnSubscriptionWindow,
      UserClickedPayPalSixMonthsButtonOnSubscriptionWindow,
      UserClickedCardUnlimitedButtonOnTwoPricesWindow,
      /// <summary>
      /// Shared by both trial states, and each state raises its own register-now event for it.
      /// </summary>
      UserClickedRegisterNowButtonOnTrialPurchaseWindow,
      /// <summary>
      /// Each of the three close triggers returns its form states to Initial without raising an
      /// event.
      /// </summary>
      UserClickedCloseOnTwoPricesWindow,
      UserClickedCloseOnTrialWindow,
      UserClickedCloseOnSubscriptionWindow,
      /// <summary>
      /// Accepted only in Initial and, as a re-entry, in VideoDurationConstraintPopupShown.
      /// </summary>
      UserClickedDownloadButtonOnSelectQualityForm,
      UserClickedCloseOnVideoDurationConstraintPopupWindow
    }

    /// <summary>
    /// Entry-point events, each raised by the OnExit action of its clicked state or of the popup
    /// state, normally as a form-shown trigger carries that state into a form. Every event here
    /// passes this instance as sender and EventArgs.Empty.
    /// </summary>
    public event EventHandler PurchaseFormShownOnMainPageBanner;
    public event EventHandler PremiumPackPurchaseFormShownOnHelp;
    public event EventHandler RemoveBrandingPurchaseFormShownOnHelp;
    public event EventHandler RemoveBrandingPurchaseFormShownOnPopup;
    public event EventHandler RemoveBrandingPurchaseFormShownOnPlate;
    public event EventHandler PurchaseFormShownOnDownload;
    public event EventHandler PurchaseFormShownOnDownloadFasterBanner;
    public event EventHandler PurchaseFormShownOnSelectSpeed;
    public event EventHandler PurchaseFormShownOnSelectPremiumConversionFormat;
    public event EventHandler PurchaseFormShownAfterClickOnVideoDurationConstraintView;

    /// <summary>
    /// Raised when the register-now trigger re-enters TrialPremiumPackShown or
    /// TrialRemoveBrandingPackShown, respectively.
    /// </summary>
    public event EventHandler RegisterNowButtonClickedOnPremiumTrialPurchaseWindow;
    public event EventHandler RegisterNowButtonClickedOnRemoveBrandingTrialPurchaseWindow;

    /// <summary>
    /// Purchase-button events raised only by re-entries of TwoPricesPremiumPackShown.
    /// </summary>
    public event EventHandler PayPalOneYearClickedOnTwoPricesWindow;
    public event EventHandler CardOneYearClickedOnTwoPricesWindow;
    public event EventHandler PayPalUnlimitedClickedOnTwoPricesWindow;
    public event EventHandler CardUnlimitedClickedOnTwoPricesWindow;

    /// <summary>
    /// Purchase-button events raised only by re-entries of TwoPricesRemoveBrandingShown.
    /// </summary>
    public event EventHandler PayPalOneYearClickedOnRemoveBrandingTwoPricesWindow;
    public event EventHandler CardOneYearClickedOnRemoveBrandingTwoPricesWindow;
    public event EventHandler PayPalUnlimitedClickedOnRemoveBrandingTwoPricesWindow;
    public event EventHandler CardUnlimitedClickedOnRemoveBrandingTwoPricesWindow;

    /// <summary>
    /// Purchase-button events raised only by re-entries of TwoPricesPremiumConversionPackShown.
    /// </summary>
    public event EventHandler PayPalOneYearClickedOnTwoPricesWindowFromConvertion;
    public event EventHandler CardOneYearClickedOnTwoPricesWindowFromConvertion;
    public event EventHandler PayPalUnlimitedClickedOnTwoPricesWindowFromConvertion;
    public event EventHandler CardUnlimitedClickedOnTwoPricesWindowFromConvertion;

    /// <summary>
    /// Raised from either subscription state, because the premium and remove-branding subscription
    /// forms are configured with the same four handlers.
    /// </summary>
    public event EventHandler CardSixMonthsClickedOnSubscriptionWindow;
    public event EventHandler CardOneMonthClickedOnSubscriptionWindow;
    public event EventHandler PaypalSixMonthsClickedOnSubscriptionWindow;
    public event EventHandler PaypalOneMonthClickedOnSubscriptionWindow;

    /// <summary>
    /// Purchase-button events raised only by re-entries of
    /// TwoPricesPremiumPackShownFromDownloadFasterBanner.
    /// </summary>
    public event EventHandler PayPalOneYearClickedOnTwoPricesWindowFromDownloadFasterBanner;
    public event EventHandler CardOneYearClickedOnTwoPricesWindowFromDownloadFasterBanner;
    public event EventHandler PayPalUnlimitedClickedOnTwoPricesWindowFromDownloadFasterBanner;
    public event EventHandler CardUnlimitedClickedOnTwoPricesWindowFromDownloadFasterBanner;


    /// <summary>
    /// Backing store for the machine's state. Stateless reads and writes it through the two lambdas
    /// in the constructor, and no other code in the class assigns it.
    /// </summary>
    public State CurrentState { get; private set; }

    /// <summary>
    /// Created once in the constructor; every transition and action the class has lives in its
    /// configuration.
    /// </summary>
    private readonly StateMachine<State, Trigger> _stateMachine;

    /// <summary>
    /// Builds the whole transition table up front. Each Configure call describes a single state, so
    /// their order does not matter, and nothing moves until Fire is called.
    /// </summary>
    public PremiumPackSaleStateMachine()
    {
      // Uses the external-storage form of the Stateless constructor, so the machine's state is
      // always CurrentState and its default value, Initial, is the start state.
      _stateMachine = new StateMachine<State, Trigger>(() => CurrentState,
        s => CurrentState = s);

      // Initial is the hub. It accepts every entry-point click, the download click that opens the
      // duration popup, and seven of the eight form-shown triggers directly. A form opened
      // straight from here raises no entry-point event, since Initial has no OnExit.
      _stateMachine.Configure(State.Initial)
        .Permit(Trigger.PremiumPackPurchaseFormShown, State.TwoPricesPremiumPackShown)
        .Permit(Trigger.RemoveBrandingPurchaseFormShown, State.TwoPricesRemoveBrandingShown)
        .Permit(Trigger.TrialPremiumPackPurchaseFormShown, State.TrialPremiumPackShown)
        .Permit(Trigger.TrialRemoveBrandingPackPurchaseFormShown, State.TrialRemoveBrandingPackShown)
        .Permit(Trigger.SubscriptionPremiumPackPurchaseFormShown, State.SubscriptionPremiumPackShown)
        .Permit(Trigger.SubscriptionRemoveBrandingPackPurchaseFormShown, State.SubscriptionRemoveBrandingPackShown)
        .Permit(Trigger.PremiumPackPurchaseFormShownFromDownloadFasterBanner, State.TwoPricesPremiumPackShownFromDownloadFasterBanner)
        .Permit(Trigger.UserClickedBannerOnMainPage, State.BannerOnMainPageClicked)
        .Permit(Trigger.UserClickedBannerOnDownload, State.BannerOnDownloadClicked)
        .Permit(Trigger.UserClickedDownloadFasterBanner, State.DownloadFasterBannerClicked)
        .Permit(Trigger.UserSelectLimitedSpeed, State.BannerOnSelectSpeedClicked)
        .Permit(Trigger.UserClickedGetPremiumPackOnHelp, State.GetPremiumOnHelpClicked)
        .Permit(Trigger.UserClickedRemoveBrandingOnHelp, State.RemoveBrandingOnHelpClicked)
        .Permit(Trigger.UserClickedRemoveBrandingOnPopup, State.RemoveBrandingOnPopupClicked)
        .Permit(Trigger.UserClickedRemoveBrandingOnPlate, State.RemoveBrandingOnPlateClicked)
        .Permit(Trigger.UserClickedPremiumConversionFormat, State.PremiumConversionFormatClicked)
        .Permit(Trigger.UserClickedDownloadButtonOnSelectQualityForm, State.VideoDurationConstraintPopupShown);

      // Each premium entry point offers three forms: two-prices, trial or subscription premium.
      // Whichever is reported, leaving this state raises PurchaseFormShownOnMainPageBanner, and no
      // close trigger is configured here. For example, Fire(UserClickedBannerOnMainPage) then
      // Fire(TrialPremiumPackPurchaseFormShown) ends in TrialPremiumPackShown with one
      // PurchaseFormShownOnMainPageBanner event.
      _stateMachine.Configure(State.BannerOnMainPageClicked)
        .Permit(Trigger.PremiumPackPurchaseFormShown, State.TwoPricesPremiumPackShown)
        .Permit(Trigger.TrialPremiumPackPurchaseFormShown, State.TrialPremiumPackShown)
        .Permit(Trigger.SubscriptionPremiumPackPurchaseFormShown, State.SubscriptionPremiumPackShown)
        .OnExit(OnPurchaseFormShownOnMainPageBanner);

      // Offers the same three premium forms as the main-page banner; its exit raises
      // PurchaseFormShownOnDownload.
      _stateMachine.Configure(State.BannerOnDownloadClicked)
        .Permit(Trigger.PremiumPackPurchaseFormShown, State.TwoPricesPremiumPackShown)
        .Permit(Trigger.TrialPremiumPackPurchaseFormShown, State.TrialPremiumPackShown)
        .Permit(Trigger.SubscriptionPremiumPackPurchaseFormShown, State.SubscriptionPremiumPackShown)
        .OnExit(OnPurchaseFormShownOnDownload);

      // Only the dedicated FromDownloadFasterBanner form trigger is accepted here, so this entry
      // point leads to its own two-prices state and its own purchase events.
      _stateMachine.Configure(State.DownloadFasterBannerClicked)
        .Permit(Trigger.PremiumPackPurchaseFormShownFromDownloadFasterBanner, State.TwoPricesPremiumPackShownFromDownloadFasterBanner)
        .OnExit(OnPurchaseFormShownOnDownloadFasterBanner);

      // Like the banner states, plus re-entry on UserSelectLimitedSpeed so further selections
      // before the form opens are accepted. As with any Stateless re-entry, this also runs OnExit,
      // so each repeat raises PurchaseFormShownOnSelectSpeed.
      _stateMachine.Configure(State.BannerOnSelectSpeedClicked)
        .Permit(Trigger.PremiumPackPurchaseFormShown, State.TwoPricesPremiumPackShown)
        .Permit(Trigger.TrialPremiumPackPurchaseFormShown, State.TrialPremiumPackShown)
        .Permit(Trigger.SubscriptionPremiumPackPurchaseFormShown, State.SubscriptionPremiumPackShown)
        .PermitReentry(Trigger.UserSelectLimitedSpeed)
        .OnExit(OnPurchaseFormShownOnSelectSpeed);

      // Premium entry from help, offering the three premium forms; its exit raises
      // PremiumPackPurchaseFormShownOnHelp.
      _stateMachine.Configure(State.GetPremiumOnHelpClicked)
        .Permit(Trigger.PremiumPackPurchaseFormShown, State.TwoPricesPremiumPackShown)
        .Permit(Trigger.TrialPremiumPackPurchaseFormShown, State.TrialPremiumPackShown)
        .Permit(Trigger.SubscriptionPremiumPackPurchaseFormShown, State.SubscriptionPremiumPackShown)
        .OnExit(OnPremiumPackPurchaseFormShownOnHelp);

      // The three remove-branding entry points accept only the remove-branding forms: two-prices,
      // trial or subscription. This one raises RemoveBrandingPurchaseFormShownOnHelp on exit.
      _stateMachine.Configure(State.RemoveBrandingOnHelpClicked)
        .Permit(Trigger.RemoveBrandingPurchaseFormShown, State.TwoPricesRemoveBrandingShown)
        .Permit(Trigger.TrialRemoveBrandingPackPurchaseFormShown, State.TrialRemoveBrandingPackShown)
        .Permit(Trigger.SubscriptionRemoveBrandingPackPurchaseFormShown, State.SubscriptionRemoveBrandingPackShown)
        .OnExit(OnRemoveBrandingPurchaseFormShownOnHelp);

      // Remove-branding entry from the popup; its exit raises
      // RemoveBrandingPurchaseFormShownOnPopup.
      _stateMachine.Configure(State.RemoveBrandingOnPopupClicked)
        .Permit(Trigger.RemoveBrandingPurchaseFormShown, State.TwoPricesRemoveBrandingShown)
        .Permit(Trigger.TrialRemoveBrandingPackPurchaseFormShown, State.TrialRemoveBrandingPackShown)
        .Permit(Trigger.SubscriptionRemoveBrandingPackPurchaseFormShown, State.SubscriptionRemoveBrandingPackShown)
        .OnExit(OnRemoveBrandingPurchaseFormShownOnPopup);

      // Remove-branding entry from the plate; its exit raises
      // RemoveBrandingPurchaseFormShownOnPlate.
      _stateMachine.Configure(State.RemoveBrandingOnPlateClicked)
        .Permit(Trigger.RemoveBrandingPurchaseFormShown, State.TwoPricesRemoveBrandingShown)
        .Permit(Trigger.TrialRemoveBrandingPackPurchaseFormShown, State.TrialRemoveBrandingPackShown)
        .Permit(Trigger.SubscriptionRemoveBrandingPackPurchaseFormShown, State.SubscriptionRemoveBrandingPackShown)
        .OnExit(OnRemoveBrandingPurchaseFormShownOnPlate);

      // Re-clicking download while the duration popup is up re-enters this state. Like any exit,
      // the re-entry runs OnExit and raises the duration-constraint event. Closing the popup
      // returns to Initial and raises nothing, since no purchase form was shown.
      _stateMachine.Configure(State.VideoDurationConstraintPopupShown)
        .PermitReentry(Trigger.UserClickedDownloadButtonOnSelectQualityForm)
        .Permit(Trigger.PremiumPackPurchaseFormShown, State.TwoPricesPremiumPackShown)
        .Permit(Trigger.TrialPremiumPackPurchaseFormShown, State.TrialPremiumPackShown)
        .Permit(Trigger.SubscriptionPremiumPackPurchaseFormShown, State.SubscriptionPremiumPackShown)
        .Permit(Trigger.UserClickedCloseOnVideoDurationConstraintPopupWindow, State.Initial)
        .OnExit(t => { if (t.Trigger != Trigger.UserClickedCloseOnVideoDurationConstraintPopupWindow) OnPurchaseFormShownAfterClickOnVideoDurationConstraintView(); });

     // Accepts the conversion two-prices form plus the general trial and subscription premium
     // forms. Its exit raises PurchaseFormShownOnSelectPremiumConversionFormat in all three cases,
     // but only the two-prices path leads to the conversion-specific purchase events.
     _stateMachine.Configure(State.PremiumConversionFormatClicked)
        .Permit(Trigger.PremiumConversionPackPurchaseFormShown, State.TwoPricesPremiumConversionPackShown)
        .Permit(Trigger.TrialPremiumPackPurchaseFormShown, State.TrialPremiumPackShown)
        .Permit(Trigger.SubscriptionPremiumPackPurchaseFormShown, State.SubscriptionPremiumPackShown)
        .OnExit(OnPurchaseFormShownOnSelectPremiumConversionFormat);

      // Form states stay put while payment buttons are clicked. Each button trigger is a re-entry,
      // and OnEntryFrom ties an entry action to that trigger alone. So arriving via the form-shown
      // trigger raises nothing, and each click raises exactly one event.
      _stateMachine.Configure(State.TwoPricesPremiumConversionPackShown)
        .PermitReentry(Trigger.UserClickedPayPalOneYearButtonOnTwoPricesWindow)
        .OnEntryFrom(Trigger.UserClickedPayPalOneYearButtonOnTwoPricesWindow, OnPayPalOneYearClickedOnTwoPricesWindowFromConvertion)
        .PermitReentry(Trigger.UserClickedCardOneYearButtonOnTwoPricesWindow)
        .OnEntryFrom(Trigger.UserClickedCardOneYearButtonOnTwoPricesWindow, OnCardOneYearClickedOnTwoPricesWindowFromConvertion)
        .PermitReentry(Trigger.UserClickedPayPalUnlimitedButtonOnTwoPricesWindow)
        .OnEntryFrom(Trigger.UserClickedPayPalUnlimitedButtonOnTwoPricesWindow, OnPayPalUnlimitedClickedOnTwoPricesWindowFromConvertion)
        .PermitReentry(Trigger.UserClickedCardUnlimitedButtonOnTwoPricesWindow)
        .OnEntryFrom(Trigger.UserClickedCardUnlimitedButtonOnTwoPricesWindow, OnCardUnlimitedClickedOnTwoPricesWindowFromConvertion)
        .Permit(Trigger.UserClickedCloseOnTwoPricesWindow, State.Initial);

      // Also re-enters on UserSelectLimitedSpeed, which has no entry action here, so that trigger
      // is absorbed without an event.
      _stateMachine.Configure(State.TwoPricesPremiumPackShown)
        .PermitReentry(Trigger.UserClickedPayPalOneYearButtonOnTwoPricesWindow)
        .OnEntryFrom(Trigger.UserClickedPayPalOneYearButtonOnTwoPricesWindow, OnPayPalOneYearClickedOnTwoPricesWindow)
        .PermitReentry(Trigger.UserSelectLimitedSpeed)
        .PermitReentry(Trigger.UserClickedCardOneYearButtonOnTwoPricesWindow)
        .OnEntryFrom(Trigger.UserClickedCardOneYearButtonOnTwoPricesWindow, OnCardOneYearClickedOnTwoPricesWindow)
        .PermitReentry(Trigger.UserClickedPayPalUnlimitedButtonOnTwoPricesWindow)
        .OnEntryFrom(Trigger.UserClickedPayPalUnlimitedButtonOnTwoPricesWindow, OnPayPalUnlimitedClickedOnTwoPricesWindow)
        .PermitReentry(Trigger.UserClickedCardUnlimitedButtonOnTwoPricesWindow)
        .OnEntryFrom(Trigger.UserClickedCardUnlimitedButtonOnTwoPricesWindow, OnCardUnlimitedClickedOnTwoPricesWindow)
        .Permit(Trigger.UserClickedCloseOnTwoPricesWindow, State.Initial);


      // Same button layout as the premium two-prices state, mapped to the RemoveBranding events.
      _stateMachine.Configure(State.TwoPricesRemoveBrandingShown)
        .PermitReentry(Trigger.UserClickedPayPalOneYearButtonOnTwoPricesWindow)
        .OnEntryFrom(Trigger.UserClickedPayPalOneYearButtonOnTwoPricesWindow, OnPayPalOneYearClickedOnRemoveBrandingTwoPricesWindow)
        .PermitReentry(Trigger.UserClickedCardOneYearButtonOnTwoPricesWindow)
        .OnEntryFrom(Trigger.UserClickedCardOneYearButtonOnTwoPricesWindow, OnCardOneYearClickedOnRemoveBrandingTwoPricesWindow)
        .PermitReentry(Trigger.UserClickedPayPalUnlimitedButtonOnTwoPricesWindow)
        .OnEntryFrom(Trigger.UserClickedPayPalUnlimitedButtonOnTwoPricesWindow, OnPayPalUnlimitedClickedOnRemoveBrandingTwoPricesWindow)
        .PermitReentry(Trigger.UserClickedCardUnlimitedButtonOnTwoPricesWindow)
        .OnEntryFrom(Trigger.UserClickedCardUnlimitedButtonOnTwoPricesWindow, OnCardUnlimitedClickedOnRemoveBrandingTwoPricesWindow)
        .Permit(Trigger.UserClickedCloseOnTwoPricesWindow, State.Initial);

      // Trial forms accept only register-now, which re-enters the state and raises an event, and
      // close.
      _stateMachine.Configure(State.TrialPremiumPackShown)
        .PermitReentry(Trigger.UserClickedRegisterNowButtonOnTrialPurchaseWindow)
        .OnEntryFrom(Trigger.UserClickedRegisterNowButtonOnTrialPurchaseWindow, OnUserClickedOnRegisterNowButtonOnPremiumTrialPurchaseWindow)
        .Permit(Trigger.UserClickedCloseOnTrialWindow, State.Initial);

      // Same shape as the premium trial state, but it raises the remove-branding register-now
      // event.
      _stateMachine.Configure(State.TrialRemoveBrandingPackShown)
        .PermitReentry(Trigger.UserClickedRegisterNowButtonOnTrialPurchaseWindow)
        .OnEntryFrom(Trigger.UserClickedRegisterNowButtonOnTrialPurchaseWindow, OnUserClickedOnRegisterNowButtonOnRemoveBrandingTrialPurchaseWindow)
        .Permit(Trigger.UserClickedCloseOnTrialWindow, State.Initial);

      // Four subscription buttons, each a re-entry that raises one event, plus close back to
      // Initial.
      _stateMachine.Configure(State.SubscriptionPremiumPackShown)
        .PermitReentry(Trigger.UserClickedPayPalOneMonthButtonOnSubscriptionWindow)
        .OnEntryFrom(Trigger.UserClickedPayPalOneMonthButtonOnSubscriptionWindow, OnPaypalOneMonthClickedOnSubscriptionWindow)
        .PermitReentry(Trigger.UserClickedCardOneMonthButtonOnSubscriptionWindow)
        .OnEntryFrom(Trigger.UserClickedCardOneMonthButtonOnSubscriptionWindow, OnCardOneMonthClickedOnSubscriptionWindow)
        .PermitReentry(Trigger.UserClickedPayPalSixMonthsButtonOnSubscriptionWindow)
        .OnEntryFrom(Trigger.UserClickedPayPalSixMonthsButtonOnSubscriptionWindow, OnPaypalSixMonthsClickedOnSubscriptionWindow)
        .PermitReentry(Trigger.UserClickedCardSixMonthsButtonOnSubscriptionWindow)
        .OnEntryFrom(Trigger.UserClickedCardSixMonthsButtonOnSubscriptionWindow, OnCardSixMonthsClickedOnSubscriptionWindow)
        .Permit(Trigger.UserClickedCloseOnSubscriptionWindow, State.Initial);

      // Configured with the same four handlers as SubscriptionPremiumPackShown, so subscribers
      // receive identical events from either subscription form. During the re-entry, CurrentState
      // still tells the two forms apart.
      _stateMachine.Configure(State.SubscriptionRemoveBrandingPackShown)
        .PermitReentry(Trigger.UserClickedPayPalOneMonthButtonOnSubscriptionWindow)
        .OnEntryFrom(Trigger.UserClickedPayPalOneMonthButtonOnSubscriptionWindow, OnPaypalOneMonthClickedOnSubscriptionWindow)
        .PermitReentry(Trigger.UserClickedCardOneMonthButtonOnSubscriptionWindow)
        .OnEntryFrom(Trigger.UserClickedCardOneMonthButtonOnSubscriptionWindow, OnCardOneMonthClickedOnSubscriptionWindow)
        .PermitReentry(Trigger.UserClickedPayPalSixMonthsButtonOnSubscriptionWindow)
        .OnEntryFrom(Trigger.UserClickedPayPalSixMonthsButtonOnSubscriptionWindow, OnPaypalSixMonthsClickedOnSubscriptionWindow)
        .PermitReentry(Trigger.UserClickedCardSixMonthsButtonOnSubscriptionWindow)
        .OnEntryFrom(Trigger.UserClickedCardSixMonthsButtonOnSubscriptionWindow, OnCardSixMonthsClickedOnSubscriptionWindow)
        .Permit(Trigger.UserClickedCloseOnSubscriptionWindow, State.Initial);

      // Same layout as the other two-prices states, bound to the FromDownloadFasterBanner events.
      _stateMachine.Configure(State.TwoPricesPremiumPackShownFromDownloadFasterBanner)
        .PermitReentry(Trigger.UserClickedPayPalOneYearButtonOnTwoPricesWindow)
        .OnEntryFrom(Trigger.UserClickedPayPalOneYearButtonOnTwoPricesWindow, OnPayPalOneYearClickedOnTwoPricesWindowFromDownloadFasterBanner)
        .PermitReentry(Trigger.UserClickedCardOneYearButtonOnTwoPricesWindow)
        .OnEntryFrom(Trigger.UserClickedCardOneYearButtonOnTwoPricesWindow, OnCardOneYearClickedOnTwoPricesWindowFromDownloadFasterBanner)
        .PermitReentry(Trigger.UserClickedPayPalUnlimitedButtonOnTwoPricesWindow)
        .OnEntryFrom(Trigger.UserClickedPayPalUnlimitedButtonOnTwoPricesWindow, OnPayPalUnlimitedClickedOnTwoPricesWindowFromDownloadFasterBanner)
        .PermitReentry(Trigger.UserClickedCardUnlimitedButtonOnTwoPricesWindow)
        .OnEntryFrom(Trigger.UserClickedCardUnlimitedButtonOnTwoPricesWindow, OnCardUnlimitedClickedOnTwoPricesWindowFromDownloadFasterBanner)
        .Permit(Trigger.UserClickedCloseOnTwoPricesWindow, State.Initial);

    }

    /// <summary>
    /// The single entry point for callers. The transition and any event handlers run synchronously
    /// inside this call, so an exception thrown by a handler propagates out of Fire.
    /// </summary>
    public void Fire(Trigger trigger)
    {
      _stateMachine.Fire(trigger);
    }

    protected void OnPurchaseFormShownOnMainPageBanner()
    {
      // Copies the delegate to a local before the null check, so an unsubscribe on another thread
      // between the check and the call cannot leave the call hitting null. With no subscribers,
      // nothing happens. Every raise method below follows the same pattern.
      var handler = PurchaseFormShownOnMainPageBanner;
      if (handler != null) {
        handler(this, EventArgs.Empty);
      }
    }

    /// <summary>
    /// Bound as the exit action of GetPremiumOnHelpClicked.
    /// </summary>
    protected void OnPremiumPackPurchaseFormShownOnHelp()
    {
      var handler = PremiumPackPurchaseFormShownOnHelp;
      if (handler != null) {
        handler(this, EventArgs.Empty);
      }
    }

    /// <summary>
    /// Bound as the exit action of RemoveBrandingOnHelpClicked.
    /// </summary>
    protected void OnRemoveBrandingPurchaseFormShownOnHelp()
    {
      var handler = RemoveBrandingPurchaseFormShownOnHelp;
      if (handler != null) {
        handler(this, EventArgs.Empty);
      }
    }

    /// <summary>
    /// Bound as the exit action of RemoveBrandingOnPopupClicked.
    /// </summary>
    protected void OnRemoveBrandingPurchaseFormShownOnPopup()
    {
      var handler = RemoveBrandingPurchaseFormShownOnPopup;
      if (handler != null) {
        handler(this, EventArgs.Empty);
      }
    }

    /// <summary>
    /// Bound as the exit action of RemoveBrandingOnPlateClicked.
    /// </summary>
    protected void OnRemoveBrandingPurchaseFormShownOnPlate()
    {
      var handler = RemoveBrandingPurchaseFormShownOnPlate;
      if (handler != null) {
        handler(this, EventArgs.Empty);
      }
    }

    /// <summary>
    /// Bound as the exit action of BannerOnDownloadClicked.
    /// </summary>
    protected void OnPurchaseFormShownOnDownload()
    {
      var handler = PurchaseFormShownOnDownload;
      if (handler != null) {
        handler(this, EventArgs.Empty);
      }
    }

    /// <summary>
    /// Bound as the exit action of DownloadFasterBannerClicked; the same local-copy pattern,
    /// written with an explicit delegate type.
    /// </summary>
    private void OnPurchaseFormShownOnDownloadFasterBanner()
    {
      EventHandler handler = PurchaseFormShownOnDownloadFasterBanner;
      if (handler != null)
      {
        handler(this, EventArgs.Empty);
      }
    }

    /// <summary>
    /// Bound as the exit action of BannerOnSelectSpeedClicked, so it also runs on that state's
    /// re-entry.
    /// </summary>
    protected void OnPurchaseFormShownOnSelectSpeed()
    {
      var handler = PurchaseFormShownOnSelectSpeed;
      if (handler != null) {
        handler(this, EventArgs.Empty);
      }
    }

    /// <summary>
    /// Bound as the exit action of PremiumConversionFormatClicked, whichever of its three forms is
    /// reported.
    /// </summary>
    protected void OnPurchaseFormShownOnSelectPremiumConversionFormat()
    {
      var handler = PurchaseFormShownOnSelectPremiumConversionFormat;
      if (handler != null) {
        handler(this, EventArgs.Empty);
      }
    }

    /// <summary>
    /// Reached only through the filtered exit lambda of VideoDurationConstraintPopupShown.
    /// </summary>
    protected void OnPurchaseFormShownAfterClickOnVideoDurationConstraintView()
    {
      var handler = PurchaseFormShownAfterClickOnVideoDurationConstraintView;
      if (handler != null) {
        handler(this, EventArgs.Empty);
      }
    }

    /// <summary>
    /// Entry action for the PayPal one-year re-entry of TwoPricesPremiumPackShown; the next three
    /// methods cover the other buttons of that state.
    /// </summary>
    protected void OnPayPalOneYearClickedOnTwoPricesWindow()
    {
      var handler = PayPalOneYearClickedOnTwoPricesWindow;
      if (handler != null) {
        handler(this, EventArgs.Empty);
      }
    }

    protected void OnCardOneYearClickedOnTwoPricesWindow()
    {
      var handler = CardOneYearClickedOnTwoPricesWindow;
      if (handler != null) {
        handler(this, EventArgs.Empty);
      }
    }

    protected void OnPayPalUnlimitedClickedOnTwoPricesWindow()
    {
      var handler = PayPalUnlimitedClickedOnTwoPricesWindow;
      if (handler != null) {
        handler(this, EventArgs.Empty);
      }
    }

    protected void OnCardUnlimitedClickedOnTwoPricesWindow()
    {
      var handler = CardUnlimitedClickedOnTwoPricesWindow;
      if (handler != null) {
        handler(this, EventArgs.Empty);
      }
    }

    /// <summary>
    /// Entry action for the PayPal one-year re-entry of TwoPricesRemoveBrandingShown; the next
    /// three methods cover that state's other buttons.
    /// </summary>
    protected void OnPayPalOneYearClickedOnRemoveBrandingTwoPricesWindow()
    {
      var handler = PayPalOneYearClickedOnRemoveBrandingTwoPricesWindow;
      if (handler != null) {
        handler(this, EventArgs.Empty);
      }
    }

    protected void OnCardOneYearClickedOnRemoveBrandingTwoPricesWindow()
    {
      var handler = CardOneYearClickedOnRemoveBrandingTwoPricesWindow;
      if (handler != null) {
        handler(this, EventArgs.Empty);
      }
    }

    protected void OnPayPalUnlimitedClickedOnRemoveBrandingTwoPricesWindow()
    {
      var handler = PayPalUnlimitedClickedOnRemoveBrandingTwoPricesWindow;
      if (handler != null) {
        handler(this, EventArgs.Empty);
      }
    }

    protected void OnCardUnlimitedClickedOnRemoveBrandingTwoPricesWindow()
    {
      var handler = CardUnlimitedClickedOnRemoveBrandingTwoPricesWindow;
      if (handler != null) {
        handler(this, EventArgs.Empty);
      }
    }

    /// <summary>
    /// Entry action for the PayPal one-year re-entry of TwoPricesPremiumConversionPackShown; the
    /// next three methods cover that state's other buttons.
    /// </summary>
    protected void OnPayPalOneYearClickedOnTwoPricesWindowFromConvertion()
    {
      var handler = PayPalOneYearClickedOnTwoPricesWindowFromConvertion;
      if (handler != null) {
        handler(this, EventArgs.Empty);
      }
    }

    protected void OnCardOneYearClickedOnTwoPricesWindowFromConvertion()
    {
      var handler = CardOneYearClickedOnTwoPricesWindowFromConvertion;
      if (handler != null) {
        handler(this, EventArgs.Empty);
      }
    }

    protected void OnPayPalUnlimitedClickedOnTwoPricesWindowFromConvertion()
    {
      var handler = PayPalUnlimitedClickedOnTwoPricesWindowFromConvertion;
      if (handler != null) {
        handler(this, EventArgs.Empty);
      }
    }

    protected void OnCardUnlimitedClickedOnTwoPricesWindowFromConvertion()
    {
      var handler = CardUnlimitedClickedOnTwoPricesWindowFromConvertion;
      if (handler != null) {
        handler(this, EventArgs.Empty);
      }
    }
     
     /// <summary>
     /// Entry action for the PayPal one-year re-entry of
     /// TwoPricesPremiumPackShownFromDownloadFasterBanner; the next three methods cover that
     /// state's other buttons.
     /// </summary>
     protected void OnPayPalOneYearClickedOnTwoPricesWindowFromDownloadFasterBanner()
     {
       var handler = PayPalOneYearClickedOnTwoPricesWindowFromDownloadFasterBanner;
       if (handler != null) {
         handler(this, EventArgs.Empty);
       }
     }

     protected void OnCardOneYearClickedOnTwoPricesWindowFromDownloadFasterBanner()
     {
       var handler = CardOneYearClickedOnTwoPricesWindowFromDownloadFasterBanner;
       if (handler != null) {
         handler(this, EventArgs.Empty);
       }
     }

     protected void OnPayPalUnlimitedClickedOnTwoPricesWindowFromDownloadFasterBanner()
     {
       var handler = PayPalUnlimitedClickedOnTwoPricesWindowFromDownloadFasterBanner;
       if (handler != null) {
         handler(this, EventArgs.Empty);
       }
     }

     protected void OnCardUnlimitedClickedOnTwoPricesWindowFromDownloadFasterBanner()
     {
       var handler = CardUnlimitedClickedOnTwoPricesWindowFromDownloadFasterBanner;
       if (handler != null) {
         handler(this, EventArgs.Empty);
       }
     }

    /// <summary>
    /// Bound as the register-now entry action of TrialPremiumPackShown.
    /// </summary>
    private void OnUserClickedOnRegisterNowButtonOnPremiumTrialPurchaseWindow()
    {
      var handler = RegisterNowButtonClickedOnPremiumTrialPurchaseWindow;
      if (handler != null) {
        handler(this, EventArgs.Empty);
      }
    }

    /// <summary>
    /// Bound as the register-now entry action of TrialRemoveBrandingPackShown.
    /// </summary>
    private void OnUserClickedOnRegisterNowButtonOnRemoveBrandingTrialPurchaseWindow()
    {
      var handler = RegisterNowButtonClickedOnRemoveBrandingTrialPurchaseWindow;
      if (handler != null) {
        handler(this, EventArgs.Empty);
      }
    }

    /// <summary>
    /// Bound in both subscription states, so it fires for the card six-months button on either
    /// form.
    /// </summary>
    protected void OnCardSixMonthsClickedOnSubscriptionWindow()
    {
      var handler = CardSixMonthsClickedOnSubscriptionWindow;
      if (handler != null) {
        handler(this, EventArgs.Empty);
      }
    }

    /// <summary>
    /// Bound in both subscription states for the card one-month button.
    /// </summary>
    protected void OnCardOneMonthClickedOnSubscriptionWindow()
    {
      var handler = CardOneMonthClickedOnSubscriptionWindow;
      if (handler != null) {
        handler(this, EventArgs.Empty);
      }
    }

    /// <summary>
    /// Bound in both subscription states for the PayPal six-months button.
    /// </summary>
    protected void OnPaypalSixMonthsClickedOnSubscriptionWindow()
    {
      var handler = PaypalSixMonthsClickedOnSubscriptionWindow;
      if (handler != null) {
        handler(this, EventArgs.Empty);
      }
    }

    /// <summary>
    /// Bound in both subscription states for the PayPal one-month button.
    /// </summary>
    protected void OnPaypalOneMonthClickedOnSubscriptionWindow()
    {
      var handler = PaypalOneMonthClickedOnSubscriptionWindow;
      if (handler != null) {
        handler(this, EventArgs.Empty);
      }
    }
  }

}

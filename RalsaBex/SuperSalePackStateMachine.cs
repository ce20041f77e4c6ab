/*
 * Tracks the super sale banner and purchase flow with the Stateless library and turns selected
 * transitions into events. Callers drive it through Fire, and the state lives in CurrentState,
 * which the library reads and writes through the delegates given at construction. Events are
 * raised synchronously from inside Fire, and a trigger not configured for the current state makes
 * Stateless throw.
 */
using System;
using Common;
using Stateless;

namespace RalsaBex
{
    public class SuperSalePackStateMachine : ISuperSalePackStateMachine
    {
        public enum State
        {
            Initial,
            BannerOnMainWindowShown,
            BannerOnMainPageClicked,
            SuperSalePackShown
        }

        private readonly StateMachine<State, SuperSalePackStateMachineTrigger> _stateMachine;
        public State CurrentState { get; private set; }
        public event EventHandler SuperSaleBannerOnMainWindowShown;
        public event EventHandler PurchaseFormShownOnMainPageBanner;
        public event EventHandler PayPalClickedOnSuperSaleWindow;
        public event EventHandler CardClickedOnSuperSaleWindow;

        public SuperSalePackStateMachine()
        {
            _stateMachine = new StateMachine<State, SuperSalePackStateMachineTrigger>(
                () => CurrentState, s => CurrentState = s);

            _stateMachine.Configure(State.Initial)
                .Permit(SuperSalePackStateMachineTrigger.SuperSaleBannerOnMainWindowShown, State.BannerOnMainWindowShown);

            // The banner event fires only when this state is entered by the banner trigger, that
            // is from Initial; returning via MainWindowShown or repeating the banner trigger
            // raises nothing.
            _stateMachine.Configure(State.BannerOnMainWindowShown)
                .Ignore(SuperSalePackStateMachineTrigger.SuperSaleBannerOnMainWindowShown)
                .Permit(SuperSalePackStateMachineTrigger.BannerOnMainPageClicked, State.BannerOnMainPageClicked)
                .OnEntryFrom(SuperSalePackStateMachineTrigger.SuperSaleBannerOnMainWindowShown, OnSuperSaleBannerOnMainWindowShown);

            // PurchaseFormOnMainPageBannerShown is the only trigger permitted here, so the OnExit
            // event fires exactly on that transition.
            _stateMachine.Configure(State.BannerOnMainPageClicked)
                .Permit(SuperSalePackStateMachineTrigger.PurchaseFormOnMainPageBannerShown, State.SuperSalePackShown)
                .OnExit(OnPurchaseFormShownOnMainPageBanner);

            // PayPal and card clicks re-enter this state, raising their event on every click, and
            // MainWindowShown returns to the banner state for another round.
            _stateMachine.Configure(State.SuperSalePackShown)
                .Ignore(SuperSalePackStateMachineTrigger.SuperSaleBannerOnMainWindowShown)
                .PermitReentry(SuperSalePackStateMachineTrigger.PayPalClicked)
                .OnEntryFrom(SuperSalePackStateMachineTrigger.PayPalClicked, OnPayPalClickedOnSuperSalePackWindow)
                .PermitReentry(SuperSalePackStateMachineTrigger.CardClicked)
                .OnEntryFrom(SuperSalePackStateMachineTrigger.CardClicked, OnCardClickedOnSuperSaleWindow)
                .Permit(SuperSalePackStateMachineTrigger.MainWindowShown, State.BannerOnMainWindowShown);
        }

        /// <summary>
        /// Example: firing banner shown, banner clicked, form shown, then PayPal clicked from
        /// Initial raises the banner, form and PayPal events in that order.
        /// </summary>
        public void Fire(SuperSalePackStateMachineTrigger trigger)
        {
            _stateMachine.Fire(trigger);
        }

        protected virtual void OnSuperSaleBannerOnMainWindowShown()
        {
            SuperSaleBannerOnMainWindowShown?.Invoke(this, EventArgs.Empty);
        }

        protected void OnPurchaseFormShownOnMainPageBanner()
        {
            PurchaseFormShownOnMainPageBanner?.Invoke(this, EventArgs.Empty);
        }

        protected void OnPayPalClickedOnSuperSalePackWindow()
        {
            PayPalClickedOnSuperSaleWindow?.Invoke(this, EventArgs.Empty);
        }

        protected void OnCardClickedOnSuperSaleWindow()
        {
            CardClickedOnSuperSaleWindow?.Invoke(this, EventArgs.Empty);
        }
    }
}

/*
 * Turns the options' PropertyChanged notifications into a PremiumPackActivated event, raised
 * whenever PremiumPackActivated is assigned true, including repeated assignments of true.
 */
using System;
using System.ComponentModel;

namespace RalsaBex
{
    public class PremiumPackActivationNotifier : IPremiumPackActivationNotifier
    {
        public event EventHandler PremiumPackActivated;
        private readonly IOptions _options;

        public PremiumPackActivationNotifier(IOptions options)
        {
            // The cast throws InvalidCastException if the IOptions implementation does not also
            // implement INotifyPropertyChanged; Options does.
            _options = options;
            ((INotifyPropertyChanged)_options).PropertyChanged += HandleOptionsPropertyChanged;
        }

        private void HandleOptionsPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            if (propertyChangedEventArgs.PropertyName == nameof(IOptions.PremiumPackActivated)
                && _options.PremiumPackActivated)
            {
                PremiumPackActivated?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}

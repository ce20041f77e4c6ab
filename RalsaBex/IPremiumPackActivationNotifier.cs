/*
 * Declares one event that announces activation of the premium pack.
 */
using System;

namespace RalsaBex
{
    public interface IPremiumPackActivationNotifier
    {
        event EventHandler PremiumPackActivated;
    }
}

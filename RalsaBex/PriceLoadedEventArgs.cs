/*
 * Event handler delegate and argument type carrying a loaded price as an integer, set once at
 * construction.
 */
using System;

namespace RalsaBex
{
    public delegate void PriceLoadedEventHandler(object sender, PriceLoadedEventArgs eventArgs);

    public class PriceLoadedEventArgs : EventArgs
    {
        public int Price { get; private set; }

        public PriceLoadedEventArgs(int price)
        {
            this.Price = price;
        }
    }
}

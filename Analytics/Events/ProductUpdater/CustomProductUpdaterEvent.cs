/*
 * Free-form event: the caller supplies the category and action strings instead of having them
 * implied by the type.
 */
using System;

namespace Analytics.Events.ProductUpdater
{
    public class CustomProductUpdaterEvent : IEvent
    {
        public string Category { get; }
        public string Action { get; }

        public CustomProductUpdaterEvent(string category, string action)
        {
            Category = category;
            Action = action;
        }
    }
}

/*
 * Holds the shared base type for analytics collectors, a provider that hands out one collector,
 * and two wrappers around an inner collector. Each wrapper keeps the collector it wraps, a gate
 * (user consent, or a general condition) and maps from ApplicationEvents to parameter factories.
 * Any AnalyticsCollectorBase can be wrapped, including another wrapper, so gates can be stacked.
 */
using System;
using System.Collections.Generic;
using GAnalytics.Common;
using GAnalytics.Parameters;

namespace GAnalytics
{
    public abstract class AnalyticsCollectorBase
    {
        /// <summary>
        /// Builds a hit's parameters from values that are only known when the event happens. The
        /// with-params maps use this delegate, while the plain maps use a Func&lt;IParameter&gt;
        /// that takes no inputs.
        /// </summary>
        public delegate IParameter ParamsFunc(params object[] parameters);
    }

    public interface IAnalyticsCollectorProvider
    {
        AnalyticsCollectorBase GetInstance();
    }

    /// <summary>
    /// Wraps a collector with the user's consent to statistics.
    /// </summary>
    public class UserAllowedAnalyticsSender : AnalyticsCollectorBase
    {
        private readonly AnalyticsCollectorBase _collector;
        private readonly bool _isAllowedAtStart;
        /// <summary>
        /// _isAllowedAtStart is fixed at construction. _isAllowed is a function, so each call can
        /// give a new answer if consent changes later.
        /// </summary>
        private readonly Func<bool> _isAllowed;
        private readonly IDictionary<ApplicationEvents, Func<IParameter>> _gaMapping;

        public UserAllowedAnalyticsSender(AnalyticsCollectorBase collector, bool isAllowedAtStart, Func<bool> isAllowed,
            IDictionary<ApplicationEvents, Func<IParameter>> gaMapping)
        {
            _collector = collector;
            _isAllowedAtStart = isAllowedAtStart;
            _isAllowed = isAllowed;
            _gaMapping = gaMapping;
        }
    }

    /// <summary>
    /// Wraps a collector with a condition read at each hit.
    /// </summary>
    public class CondititonAnalyticsSender : AnalyticsCollectorBase
    {
        private readonly AnalyticsCollectorBase _collector;
        private readonly Func<bool> _condition;
        /// <summary>
        /// Maps each event to a factory, so parameters are produced on demand rather than stored up
        /// front.
        /// </summary>
        private readonly IDictionary<ApplicationEvents, Func<IParameter>> _gaMapping;
        private readonly IDictionary<ApplicationEvents, ParamsFunc> _gaMappingWithParams;

        public CondititonAnalyticsSender(AnalyticsCollectorBase collector, Func<bool> condition,
            IDictionary<ApplicationEvents, Func<IParameter>> gaMapping,
            IDictionary<ApplicationEvents, ParamsFunc> gaMappingWithParams)
        {
            _collector = collector;
            _condition = condition;
            _gaMapping = gaMapping;
            _gaMappingWithParams = gaMappingWithParams;
        }
    }
}

/*
 * Builds and caches one analytics collector from the two event-to-parameter mappings it is given.
 * The collector is a GA session collector wrapped first in a user-permission sender and then in a
 * conditional sender, each receiving the mappings and the statistics-installed setting.
 */
using System;
using System.Collections.Generic;
using Common;
using GAnalytics;
using GAnalytics.Common;
using GAnalytics.GAnalytics;
using GAnalytics.Parameters;

namespace RalsaBex.Statistics
{
    public class VideoDuationConstraintAnalyticsCollectorProvider : IAnalyticsCollectorProvider
    {
        private readonly IDictionary<ApplicationEvents, Func<IParameter>> _gaMapping;
        private readonly IDictionary<ApplicationEvents, AnalyticsCollectorBase.ParamsFunc> _gaMappingWithParams;
        /// <summary>
        /// Null until GetInstance first runs.
        /// </summary>
        private AnalyticsCollectorBase _collector;

        public VideoDuationConstraintAnalyticsCollectorProvider(IDictionary<ApplicationEvents, Func<IParameter>> gaMapping,
            IDictionary<ApplicationEvents, AnalyticsCollectorBase.ParamsFunc> gaMappingWithParams)
        {
            _gaMapping = gaMapping;
            _gaMappingWithParams = gaMappingWithParams;
        }

        public AnalyticsCollectorBase GetInstance()
        {
            // Built on the first call and reused afterwards; the statistics flag is passed both as
            // a value read now and as delegates that re-read ApplicationSettings each time they
            // are invoked.
            return _collector ??
                   (_collector = new CondititonAnalyticsSender(new UserAllowedAnalyticsSender(
                       SessionedGAnalyticsCollector.Create(
                           "UA-00000000-0",
                           ApplicationSettings.Instance.UserID.ToString(),
                           ApplicationSettings.CurrentApplicationShortName,
                           ApplicationSettings.Instance.Version,
                           () => ApplicationSettings.Instance.IsStatisticsInstalled,
                           _gaMapping,
                           _gaMappingWithParams),
                       ApplicationSettings.Instance.IsStatisticsInstalled,
                       () => ApplicationSettings.Instance.IsStatisticsInstalled,
                       _gaMapping), () => ApplicationSettings.Instance.IsStatisticsInstalled,
                       _gaMapping, _gaMappingWithParams));
        }
    }
}

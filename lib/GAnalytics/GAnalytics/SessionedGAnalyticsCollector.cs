/*
 * Holds everything one application session's hits need: the tracking id, user id, application name
 * and version, a function telling whether statistics is installed, and the two event-to-parameter
 * maps. The constructor is private, so Create is the way in, and it passes all seven arguments
 * through unchanged. As an AnalyticsCollectorBase, the collector can be wrapped by
 * UserAllowedAnalyticsSender or CondititonAnalyticsSender to gate it.
 */
using System;
using System.Collections.Generic;
using GAnalytics.Common;
using GAnalytics.Parameters;

namespace GAnalytics.GAnalytics
{
    /// <summary>
    /// Collects the hits of one application session for a tracking id.
    /// </summary>
    public class SessionedGAnalyticsCollector : AnalyticsCollectorBase
    {
        private readonly string _trackingId;
        private readonly string _userId;
        private readonly string _applicationName;
        private readonly string _version;
        /// <summary>
        /// A function rather than a bool, so each call sees the current state instead of the state
        /// at Create.
        /// </summary>
        private readonly Func<bool> _isStatisticsInstalled;
        private readonly IDictionary<ApplicationEvents, Func<IParameter>> _gaMapping;
        private readonly IDictionary<ApplicationEvents, ParamsFunc> _gaMappingWithParams;

        private SessionedGAnalyticsCollector(string trackingId, string userId, string applicationName, string version,
            Func<bool> isStatisticsInstalled, IDictionary<ApplicationEvents, Func<IParameter>> gaMapping,
            IDictionary<ApplicationEvents, ParamsFunc> gaMappingWithParams)
        {
            _trackingId = trackingId;
            _userId = userId;
            _applicationName = applicationName;
            _version = version;
            _isStatisticsInstalled = isStatisticsInstalled;
            _gaMapping = gaMapping;
            _gaMappingWithParams = gaMappingWithParams;
        }

        /// <summary>
        /// Each call gives a new, independent instance, even when the tracking id and user id are
        /// the same.
        /// </summary>
        public static SessionedGAnalyticsCollector Create(string trackingId, string userId, string applicationName,
            string version, Func<bool> isStatisticsInstalled, IDictionary<ApplicationEvents, Func<IParameter>> gaMapping,
            IDictionary<ApplicationEvents, ParamsFunc> gaMappingWithParams)
        {
            return new SessionedGAnalyticsCollector(trackingId, userId, applicationName, version, isStatisticsInstalled,
                gaMapping, gaMappingWithParams);
        }
    }
}

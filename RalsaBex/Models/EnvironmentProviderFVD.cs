/*
 * Maps a configured environment name to an ApplicationEnvironment, reading the name through a
 * delegate on every call so later changes take effect.
 */
using System;
using Common.Tools;

namespace RalsaBex.Models
{
    public class EnvironmentProviderFVD : IEnvironmentProvider
    {
        private readonly Func<string> _getEnvironmentName;

        public ApplicationEnvironment GetEnvironment()
        {
            // The match is case-sensitive: null or "" gives Production, "Staging" gives Staging,
            // and anything else, such as "staging", throws NotSupportedException.
            switch (_getEnvironmentName())
            {
                case null:
                case "":
                    return ApplicationEnvironment.Production;
                case "Staging":
                    return ApplicationEnvironment.Staging;
                default:
                    throw new NotSupportedException();
            }
        }

        public EnvironmentProviderFVD(Func<string> getEnvironmentName)
        {
            _getEnvironmentName = getEnvironmentName;
        }

        public EnvironmentProviderFVD(IOptions options)
            : this(() => options.EnvironmentName)
        {
        }
    }
}

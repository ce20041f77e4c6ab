/*
 * Create is the only way to get an IStatisticsSender, because the concrete class is private and
 * callers see just the empty interface. The sender keeps the config name and path, the script path
 * and the environment provider it was given.
 */
using Common.Tools;

namespace Common.Statistics
{
    public interface IStatisticsSender
    {
    }

    public static class StatisticsSenderCreator
    {
        public static IStatisticsSender Create(string configName, string configPath, string scriptPath,
            IEnvironmentProvider environmentProvider)
        {
            // Each call builds a new sender and stores the arguments as given, null included.
            return new StatisticsSender(configName, configPath, scriptPath, environmentProvider);
        }

        /// <summary>
        /// Keeps the config and script it was created for.
        /// </summary>
        private class StatisticsSender : IStatisticsSender
        {
            private readonly string _configName;
            private readonly string _configPath;
            private readonly string _scriptPath;
            /// <summary>
            /// This chooses production or staging. AlwaysProductionEnvironmentProvider answers
            /// production every time.
            /// </summary>
            private readonly IEnvironmentProvider _environmentProvider;

            public StatisticsSender(string configName, string configPath, string scriptPath,
                IEnvironmentProvider environmentProvider)
            {
                _configName = configName;
                _configPath = configPath;
                _scriptPath = scriptPath;
                _environmentProvider = environmentProvider;
            }
        }
    }
}

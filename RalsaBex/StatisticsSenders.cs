/*
 * Singleton that creates statistics senders for quality selection and the premium pack, combining
 * a config name, config path and script name with one shared environment provider.
 */
using Common.Models;
using Common.Statistics;
using Common.Tools;

namespace RalsaBex
{
    public class StatisticsSenders
    {
        private const string _configsPrefix = "configs/";
        private const string _scriptsPrefix = "";

        private static readonly StatisticsSenders _instance = new StatisticsSenders();
        private static readonly IEnvironmentProvider _environmentProvider = new AlwaysProductionEnvironmentProvider();

        public static StatisticsSenders Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Adds the prefix, so "premiumPack.config" becomes "configs/premiumPack.config".
        /// </summary>
        protected static string GetConfigsPath(string configFilename)
        {
            return (_configsPrefix + configFilename);
        }

        /// <summary>
        /// Returns the name unchanged, or "" for null.
        /// </summary>
        protected string GetScriptsPath(string scriptFilename)
        {
            return (scriptFilename ?? "");
        }

        private StatisticsSenders()
        {
        }

        /// <summary>
        /// Each get calls StatisticsSenderCreator.Create again, so senders are not cached here; the
        /// quality config path also has no "configs/" prefix.
        /// </summary>
        public IStatisticsSender Quality
        {
            get
            {
                return StatisticsSenderCreator.Create("qualityStatisticsConfig", "quality_statistics.config", "quality_selection.php"
                , _environmentProvider);
            }
        }

        public IStatisticsSender PremiumPack
        {
            get
            {
                return StatisticsSenderCreator.Create("premiumPackConfig", GetConfigsPath("premiumPack.config"), this.GetScriptsPath("premiumPack.php")
                , _environmentProvider);
            }
        }
    }
}

using System;

namespace Common
{
    /// <summary>
    /// Plain settings that the program fills at start.
    /// </summary>
    public class ApplicationSettings
    {
        public static ApplicationSettings Instance { get; } = new ApplicationSettings();

        public static string CurrentApplicationShortName { get; set; }

        public Guid UserID { get; set; }

        public string Version { get; set; }

        public bool IsStatisticsInstalled { get; set; }
    }
}

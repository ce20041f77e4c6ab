namespace GAnalytics.Common
{
    /// <summary>
    /// The application events that analytics maps to hits; the program adds its own.
    /// </summary>
    public enum ApplicationEvents
    {
    }
}

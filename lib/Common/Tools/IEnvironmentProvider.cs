namespace Common.Tools
{
    public enum ApplicationEnvironment
    {
        Production,
        Staging
    }

    /// <summary>
    /// Tells which servers the application talks to.
    /// </summary>
    public interface IEnvironmentProvider
    {
        ApplicationEnvironment GetEnvironment();
    }
}

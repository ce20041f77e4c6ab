/*
 * Answers Production on every call, so its users never pick Staging.
 */
namespace Common.Tools
{
    public class AlwaysProductionEnvironmentProvider : IEnvironmentProvider
    {
        public ApplicationEnvironment GetEnvironment()
        {
            return ApplicationEnvironment.Production;
        }
    }
}

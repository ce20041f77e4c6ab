namespace GAnalytics.Parameters
{
    /// <summary>
    /// The parameters of one analytics hit.
    /// </summary>
    public interface IParameter
    {
    }
}

/*
 * A single parameterless report. Program's implementation prints a line each time it is called.
 */
namespace Common.Statistics
{
    public interface IStatisticsCollector
    {
        void SendMessage();
    }
}

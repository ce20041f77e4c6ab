/*
 * Immutable event that carries one command name, set once in the constructor.
 */
namespace Analytics.Events.FVC
{
    public class CommandExecutionStartedEvent : IEvent
    {
        public string CommandName { get; }
        public CommandExecutionStartedEvent(string commandName)
        {
            CommandName = commandName;
        }
    }
}

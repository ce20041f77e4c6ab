namespace Analytics.Google
{
    /// <summary>
    /// Lets events still pending be sent when the application shuts down.
    /// </summary>
    public interface IApplicationShutdownHandler
    {
        /// <summary>
        /// Call it on application shutdown to send events if you are late with it.
        /// Not guaranteed to send all events in limited time, but all events which are sent during shutdown.
        /// </summary>
        void HandleApplicationShutdown();
    }
}

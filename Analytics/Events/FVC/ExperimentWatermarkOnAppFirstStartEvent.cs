namespace Analytics.Events.FVC
{
    /// <summary>
    /// The Dravoto sender sends the case name as the "watermark" event.
    /// </summary>
    public class ExperimentWatermarkOnAppFirstStartEvent: IEvent
    {
        public ExperimentWatermarkOnAppFirstStartEvent(string caseName)
        {
            CaseName = caseName;
        }

        public string CaseName { get; }
    }
}

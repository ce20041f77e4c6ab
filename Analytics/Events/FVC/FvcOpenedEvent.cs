/*
 * Data-free event; the Amplitude sender maps it to open_fvc.
 */
namespace Analytics.Events.FVC
{
    public class FvcOpenedEvent: IEvent
    {

    }
}

/*
 * Stores the user type as a ready-made label and the computer count as text. An empty string is
 * used when no count is given.
 */
namespace Analytics.Events.FVC
{
    public class BusinessUserDetectEvent: IEvent
    {
        public BusinessUserDetectEvent(bool isBusinessUser, int? countComputers)
        {
            TypeOfUser = isBusinessUser ? "Business_User" : "Non_Business_User";
            CountComputersInfo = countComputers.HasValue ? countComputers.Value.ToString() : string.Empty;
        }

        public string TypeOfUser { get; }
        public string CountComputersInfo { get; }
    }
}

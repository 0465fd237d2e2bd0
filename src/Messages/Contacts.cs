namespace Telravex.Acs.Services.Messages.Contacts
{
    public class ContactsFault
    {
        public enum Detail { Foreign, NotExist, RelatedOrdersExist, SubscriptionExist, SubscriptionIdNotExist, Unique }
    }
}

/*
 * Message shapes for contacts: create, update, delete and lookup calls; a customer's default
 * contact and all contacts of a customer; marking a default by contact type; and contact
 * subscriptions. Create and update requests wrap a whole Contact object marked Required, which
 * rejects only null. Id fields carry Range(1, long.MaxValue), so 0 and negative ids fail when
 * validated. ContactsFault lists the failure kinds as an enum.
 */
namespace Telravex.Acs.Services.Messages.Contacts
{
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using Telravex.Acs.Dto.Contacts;

    public class CreateContactRequest
    {
        [Required] public Contact Contact { get; set; }
    }

    public class CreateContactResponse
    {
        public long ContactId { get; set; }
    }

    public class UpdateContactRequest
    {
        [Required] public Contact Contact { get; set; }
    }

    public class UpdateContactResponse
    {
        public long ContactId { get; set; }
    }

    public class DeleteContactRequest
    {
        [Range(1, long.MaxValue)] public long ContactId { get; set; }
    }

    public class DeleteContactResponse
    {
    }

    public class GetContactRequest
    {
        [Range(1, long.MaxValue)] public long ContactId { get; set; }
    }

    public class GetContactResponse
    {
        public Contact Contact { get; set; }
    }

    public class GetCustomerDefaultContactRequest
    {
        [Range(1, long.MaxValue)] public long CustomerId { get; set; }
    }

    public class GetCustomerDefaultContactResponse
    {
        public Contact Contact { get; set; }
    }

    public class GetCustomerContactsRequest
    {
        [Range(1, long.MaxValue)] public long CustomerId { get; set; }
    }

    public class GetCustomerContactsResponse
    {
        public List<Contact> Contacts { get; set; }
    }

    public class DefaultContactRequest
    {
        [Range(1, long.MaxValue)] public long ContactId { get; set; }
        public ContactType ContactType { get; set; }
    }

    public class DefaultContactResponse
    {
        public long ContactId { get; set; }
    }

    public class CreateContactSubscriptionRequest
    {
        /// <summary>
        /// The property is named Contact, but it holds a ContactSubscription.
        /// </summary>
        [Required] public ContactSubscription Contact { get; set; }
    }

    public class CreateContactSubscriptionResponse
    {
        /// <summary>
        /// This property keeps its lower-case name, unlike the other id properties in this file.
        /// </summary>
        public long contactSubscriptionId { get; set; }
    }

    public class DeleteContactSubscriptionRequest
    {
        [Range(1, long.MaxValue)] public long ContactSubscriptionId { get; set; }
    }

    public class DeleteContactSubscriptionResponse
    {
    }

    public class ContactsFault
    {
        /// <summary>
        /// The class declares only this nested enum and has no property that holds one of its
        /// values.
        /// </summary>
        public enum Detail { Foreign, NotExist, RelatedOrdersExist, SubscriptionExist, SubscriptionIdNotExist, Unique }
    }
}

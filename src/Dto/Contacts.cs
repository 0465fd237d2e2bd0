/*
 * Contact details of a shop, optionally tied to a customer, plus a mailing subscription request
 * and the billing/shipping contact kind.
 */
namespace Telravex.Acs.Dto.Contacts
{
    using System.ComponentModel.DataAnnotations;

    public class Contact
    {
        public long Id { get; set; }
        public long? CustomerId { get; set; }
        [Range(1, long.MaxValue)] public long ShopId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Company { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string PostalCode { get; set; }
        public string Country { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
        /// <summary>
        /// Three independent flags; this type lets one contact carry any combination of them.
        /// </summary>
        public bool IsBillingDefault { get; set; }
        public bool IsShippingDefault { get; set; }
        public bool IsCustomerDefault { get; set; }
    }

    public class ContactSubscription
    {
        [Range(1, long.MaxValue)] public long ShopId { get; set; }
        [Required] public string SubscriptionType { get; set; }
        [Required] public string Email { get; set; }
        /// <summary>
        /// Named in lower camel case and, unlike the other three properties, carries no validation
        /// attribute.
        /// </summary>
        public long subscriptionId { get; set; }
    }

    /// <summary>
    /// Billing is 0 and Shipping is 1, so an unset ContactType is Billing.
    /// </summary>
    public enum ContactType { Billing, Shipping }
}

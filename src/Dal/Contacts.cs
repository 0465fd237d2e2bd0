/*
 * Maps contacts, mailing subscriptions and subscription sign-ups as EF Core entities on the shared
 * partial data context.
 */
namespace Telravex.Acs.Dal
{
    using Microsoft.EntityFrameworkCore;

    public class Contact
    {
        public long ContactId { get; set; }
        public long ShopId { get; set; }
        /// <summary>
        /// Nullable, so a contact can be stored without belonging to any customer.
        /// </summary>
        public long? CustomerId { get; set; }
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
        /// Billing and shipping defaults are separate flags, so a single contact can be both.
        /// </summary>
        public bool IsBillingDefault { get; set; }
        public bool IsShippingDefault { get; set; }
    }

    public class Subscription
    {
        public long SubscriptionId { get; set; }
        public long ShopId { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// Identifies the subscriber by Email rather than by a ContactId. A sign-up therefore need not
    /// have a matching Contact row.
    /// </summary>
    public class ContactSubscription
    {
        public long ContactSubscriptionId { get; set; }
        public long SubscriptionId { get; set; }
        public long ShopId { get; set; }
        public string Email { get; set; }
    }

    public partial class TelravexCommerceServerDataContext
    {
        public DbSet<Contact> Contacts { get; set; }
        public DbSet<Subscription> Subscriptions { get; set; }
        public DbSet<ContactSubscription> ContactSubscriptions { get; set; }
    }
}

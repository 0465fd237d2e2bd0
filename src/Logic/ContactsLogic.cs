/*
 * Reads and writes customer contacts, their default flags, and email subscriptions. A contact row
 * holds its own billing and shipping default flags. The customer-default is stored on the customer
 * row as DefaultContactId and is worked out again on every read. Create and update both go through
 * Store, which copies the fields and applies the billing and shipping flags through SetDefault.
 * Setting a flag there clears it on the customer's other contacts. Store then saves and points or
 * unpoints the customer's default. Deleting a contact that any order references detaches it from
 * its customer instead of removing it.
 */
namespace Telravex.Acs.Services
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Telravex.Acs.Dal;
    using Telravex.Acs.Services.Messages.Contacts;
    using Telravex.Exceptions;

    public static class ContactsLogic
    {
        public static long CreateContact(Dto.Contacts.Contact contact)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // A customer id of zero or less becomes null, leaving the contact unattached.
                // SetDefault then clears no other contacts, and Store skips the customer-default
                // step.
                var row = new Contact { ShopId = contact.ShopId, CustomerId = contact.CustomerId > 0 ? contact.CustomerId : null };
                db.Contacts.Add(row);
                Store(db, row, contact);
                // The id is read after Store, whose first save assigns it.
                return row.ContactId;
            }
        }

        public static void UpdateContact(UpdateContactRequest request)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // ShopId and CustomerId from the request are not applied, because Store copies
                // neither. An update therefore cannot move a contact to another customer.
                Store(db, db.Contacts.Find(request.Contact.Id) ?? throw new RecordNotFoundException<Contact>(), request.Contact);
            }
        }

        public static DeleteContactResponse DeleteContact(DeleteContactRequest request)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var contact = db.Contacts.Find(request.ContactId) ?? throw new RecordNotFoundException<Contact>();
                // Customers that use this contact as their default are cleared first, so none
                // keeps a default id for a removed or detached contact.
                foreach (var customer in db.Customers.Where(c => c.DefaultContactId == contact.ContactId))
                {
                    customer.DefaultContactId = null;
                }
                // A contact used as billing or shipping on any order is kept, but loses its
                // customer and both default flags. Otherwise it is removed. Both cases share one
                // save.
                if (db.Orders.Any(o => o.BillingContactId == contact.ContactId || o.ShippingContactId == contact.ContactId))
                {
                    contact.CustomerId = null;
                    contact.IsBillingDefault = false;
                    contact.IsShippingDefault = false;
                }
                else
                {
                    db.Contacts.Remove(contact);
                }
                db.SubmitChanges();
                return new DeleteContactResponse();
            }
        }

        public static Dto.Contacts.Contact GetContact(long contactId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var contact = db.Contacts.Find(contactId);
                // Returns null for an unknown id, whereas GetContactLite throws.
                return contact == null ? null : ToDto(contact, DefaultContactId(db, contact.CustomerId));
            }
        }

        public static Dto.Contacts.Contact GetContactLite(long contactId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Fills only ids and default flags. The address fields of the returned object are
                // left at their defaults.
                var contact = db.Contacts.Find(contactId) ?? throw new RecordNotFoundException<Contact>();
                return new Dto.Contacts.Contact
                {
                    Id = contact.ContactId,
                    CustomerId = contact.CustomerId,
                    ShopId = contact.ShopId,
                    IsBillingDefault = contact.IsBillingDefault,
                    IsShippingDefault = contact.IsShippingDefault,
                    IsCustomerDefault = DefaultContactId(db, contact.CustomerId) == contact.ContactId
                };
            }
        }

        public static Dto.Contacts.Contact GetCustomerDefaultContact(long customerId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var defaultContactId = DefaultContactId(db, customerId);
                // A customer with no default, or an unknown customer, gives a null id. That id is
                // looked up as 0, which normally finds nothing, so null is returned.
                var contact = db.Contacts.Find(defaultContactId ?? 0);
                return contact == null ? null : ToDto(contact, defaultContactId);
            }
        }

        public static List<Dto.Contacts.Contact> GetAllCustomerContacts(long customerId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var defaultContactId = DefaultContactId(db, customerId);
                // The default id is fetched once and reused for every row. AsEnumerable makes
                // ToDto run in memory on the loaded rows, which are ordered by id.
                return db.Contacts.Where(c => c.CustomerId == customerId).OrderBy(c => c.ContactId).AsEnumerable()
                    .Select(c => ToDto(c, defaultContactId)).ToList();
            }
        }

        public static List<Dto.Contacts.Contact> GetCustomerContacts(long customerId)
        {
            // Returns the same list without the customer's default contact. For example, contacts
            // 5, 7 and 9 with default 7 give 5 and 9.
            return GetAllCustomerContacts(customerId).Where(c => !c.IsCustomerDefault).ToList();
        }

        public static void AddContactType(long contactId, string contactType, bool isDefault)
        {
            // The name must match a ContactType member exactly, or Enum.Parse throws before any
            // database work. SetDefault handles any type other than Billing as Shipping.
            var type = (Dto.Contacts.ContactType)Enum.Parse(typeof(Dto.Contacts.ContactType), contactType);
            using (var db = new TelravexCommerceServerDataContext())
            {
                var contact = db.Contacts.Find(contactId) ?? throw new RecordNotFoundException<Contact>();
                SetDefault(db, contact, type, isDefault);
                db.SubmitChanges();
            }
        }

        public static void UpdateCustomerDefaultContact(long oldContactId, long newContactId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Moves the default of every customer that pointed at the old contact. The new id
                // is written as given.
                foreach (var customer in db.Customers.Where(c => c.DefaultContactId == oldContactId))
                {
                    customer.DefaultContactId = newContactId;
                }
                db.SubmitChanges();
            }
        }

        public static bool IsContactInUse(long contactId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // This is the same order test that DeleteContact uses to choose between detaching
                // and removing.
                return db.Orders.Any(o => o.BillingContactId == contactId || o.ShippingContactId == contactId);
            }
        }

        public static long GetSubscriptionByName(long shopId, string name)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Returns 0 when the shop has no subscription with that name.
                return db.Subscriptions.Where(s => s.ShopId == shopId && s.Name == name).Select(s => s.SubscriptionId).FirstOrDefault();
            }
        }

        public static bool IsDuplicateContactSubscription(long subscriptionId, string email, long shopId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Both sides are lowercased, so an address that differs only in letter case counts
                // as a duplicate.
                return db.ContactSubscriptions.Any(s => s.SubscriptionId == subscriptionId && s.ShopId == shopId && s.Email.ToLower() == email.ToLower());
            }
        }

        public static long CreateContactSubscription(Dto.Contacts.ContactSubscription subscription)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var row = new ContactSubscription { SubscriptionId = subscription.subscriptionId, ShopId = subscription.ShopId, Email = subscription.Email };
                db.ContactSubscriptions.Add(row);
                db.SubmitChanges();
                return row.ContactSubscriptionId;
            }
        }

        public static void DeleteContactSubscription(DeleteContactSubscriptionRequest request)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Throws when the id is unknown, so nothing is saved.
                db.ContactSubscriptions.Remove(db.ContactSubscriptions.Find(request.ContactSubscriptionId) ?? throw new RecordNotFoundException<ContactSubscription>());
                db.SubmitChanges();
            }
        }

        /// <summary>
        /// Saves twice. The first save gives a new row its ContactId; the second updates the
        /// customers that reference it. The customer query picks the owning customer when this
        /// contact should become default, or when it is the default now and should stop being one.
        /// For example, contact 12 sent with IsCustomerDefault false while its customer's default
        /// is 12 sets that default to null.
        /// </summary>
        private static void Store(TelravexCommerceServerDataContext db, Contact row, Dto.Contacts.Contact contact)
        {
            row.FirstName = contact.FirstName;
            row.LastName = contact.LastName;
            row.Company = contact.Company;
            row.Address1 = contact.Address1;
            row.Address2 = contact.Address2;
            row.City = contact.City;
            row.State = contact.State;
            row.PostalCode = contact.PostalCode;
            row.Country = contact.Country;
            row.Phone = contact.Phone;
            row.Email = contact.Email;
            SetDefault(db, row, Dto.Contacts.ContactType.Billing, contact.IsBillingDefault);
            SetDefault(db, row, Dto.Contacts.ContactType.Shipping, contact.IsShippingDefault);
            db.SubmitChanges();
            if (row.CustomerId != null)
            {
                foreach (var customer in db.Customers.Where(c => c.CustomerId == row.CustomerId && (contact.IsCustomerDefault || c.DefaultContactId == row.ContactId)))
                {
                    customer.DefaultContactId = contact.IsCustomerDefault ? row.ContactId : null;
                }
                db.SubmitChanges();
            }
        }

        private static void SetDefault(TelravexCommerceServerDataContext db, Contact contact, Dto.Contacts.ContactType type, bool isDefault)
        {
            // Other contacts are loaded only when the flag is being set on a contact that has a
            // customer. Clearing a flag, or handling an unattached contact, changes only this row.
            var others = isDefault && contact.CustomerId != null
                ? db.Contacts.Where(c => c.CustomerId == contact.CustomerId && c.ContactId != contact.ContactId).ToList()
                : new List<Contact>();
            foreach (var other in others)
            {
                if (type == Dto.Contacts.ContactType.Billing)
                {
                    other.IsBillingDefault = false;
                }
                else
                {
                    other.IsShippingDefault = false;
                }
            }
            if (type == Dto.Contacts.ContactType.Billing)
            {
                contact.IsBillingDefault = isDefault;
            }
            else
            {
                contact.IsShippingDefault = isDefault;
            }
        }

        private static long? DefaultContactId(TelravexCommerceServerDataContext db, long? customerId)
        {
            // Yields null when no customer matches or the customer has no default.
            return db.Customers.Where(c => c.CustomerId == customerId).Select(c => c.DefaultContactId).FirstOrDefault();
        }

        private static Dto.Contacts.Contact ToDto(Contact contact, long? defaultContactId)
        {
            // IsCustomerDefault is true only when the ids are equal, so a null default id never
            // marks a contact.
            return new Dto.Contacts.Contact
            {
                Id = contact.ContactId,
                CustomerId = contact.CustomerId,
                ShopId = contact.ShopId,
                FirstName = contact.FirstName,
                LastName = contact.LastName,
                Company = contact.Company,
                Address1 = contact.Address1,
                Address2 = contact.Address2,
                City = contact.City,
                State = contact.State,
                PostalCode = contact.PostalCode,
                Country = contact.Country,
                Phone = contact.Phone,
                Email = contact.Email,
                IsBillingDefault = contact.IsBillingDefault,
                IsShippingDefault = contact.IsShippingDefault,
                IsCustomerDefault = contact.ContactId == defaultContactId
            };
        }
    }
}

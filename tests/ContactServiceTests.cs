/*
 * Tests ContactService, seeding customers, orders and subscriptions straight through
 * TelravexCommerceServerDataContext while contacts themselves go through the service. The tests
 * cover plain maintenance of a contact, the cloning of a contact that an order still references,
 * default contact types, the listing of a customer's contacts, and email subscriptions. Each test
 * takes its own shop id, from 300 to 304, for its customers, so one customer's contact lists are
 * not mixed with another's.
 */
using System;
using System.Linq;
using System.ServiceModel;
using Telravex.Acs.Dal;
using Telravex.Acs.Dto.Contacts;
using Telravex.Acs.Services;
using Telravex.Acs.Services.Faults;
using Telravex.Acs.Services.Messages.Contacts;
using Xunit;

namespace Telravex.Acs.Tests
{
    public class ContactServiceTests
    {
        private readonly ContactService service = new ContactService();

        /// <summary>
        /// Inserts a customer row directly and reads CustomerId only after SubmitChanges, once the
        /// insert has run.
        /// </summary>
        private static long NewCustomer(long shopId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var customer = new Customer { ShopId = shopId, DateCreated = DateTime.Now };
                db.Customers.Add(customer);
                db.SubmitChanges();
                return customer.CustomerId;
            }
        }

        /// <summary>
        /// Every contact is created with ShopId 300, whatever shop its customer is in. The tests
        /// link contacts to customers only through CustomerId.
        /// </summary>
        private long NewContact(long customerId, string city, bool isCustomerDefault = false)
        {
            var contact = new Dto.Contacts.Contact { ShopId = 300, CustomerId = customerId, City = city, IsCustomerDefault = isCustomerDefault };
            return service.CreateContact(new CreateContactRequest { Contact = contact }).ContactId;
        }

        [Fact]
        public void MaintainsAContact()
        {
            var id = NewContact(NewCustomer(300), "Oslo");
            var contact = service.GetContact(new GetContactRequest { ContactId = id }).Contact;
            contact.City = "Bergen";
            Assert.Equal(id, service.UpdateContact(new UpdateContactRequest { Contact = contact }).ContactId);
            Assert.Equal("Bergen", service.GetContact(new GetContactRequest { ContactId = id }).Contact.City);

            service.DeleteContact(new DeleteContactRequest { ContactId = id });
            // Unlike the carrier service, reading a deleted contact gives a null Contact rather
            // than a fault.
            Assert.Null(service.GetContact(new GetContactRequest { ContactId = id }).Contact);
            var fault = Assert.Throws<FaultException<ValidationFault>>(() => service.CreateContact(new CreateContactRequest { Contact = new Dto.Contacts.Contact { City = "x" } }));
            // The validation fault names the missing ShopId among its error keys.
            Assert.Contains("ShopId", fault.Detail.Errors.Keys);
        }

        [Fact]
        public void UpdatingAContactInUseClonesItAndKeepsTheOrdersAddress()
        {
            var customerId = NewCustomer(301);
            var oldId = NewContact(customerId, "Oslo", true);
            // The old contact becomes the billing default before the order exists, so the test can
            // check which default flags carry over to the clone.
            service.SetDefaultContactType(new DefaultContactRequest { ContactId = oldId, ContactType = ContactType.Billing });
            using (var db = new TelravexCommerceServerDataContext())
            {
                // This order points at oldId as its billing contact, which makes the contact in
                // use when it is updated below.
                db.Orders.Add(new Order { ShopId = 301, CustomerId = customerId, BillingContactId = oldId, OrderStatusId = 1, DateCreated = DateTime.Now });
                db.SubmitChanges();
            }

            var update = new Dto.Contacts.Contact { Id = oldId, ShopId = 300, CustomerId = customerId, City = "Bergen" };
            var newId = service.UpdateContact(new UpdateContactRequest { Contact = update }).ContactId;

            // Because an order references the contact, the update returns a new id instead of
            // changing the row in place.
            Assert.NotEqual(oldId, newId);
            // Only the clone is listed for the customer, yet oldId can still be read with its old
            // city "Oslo", so the order keeps the address it was placed with.
            var clone = Assert.Single(service.GetAllCustomerContacts(new GetCustomerContactsRequest { CustomerId = customerId }).Contacts);
            Assert.Equal(newId, clone.Id);
            // The clone keeps the billing and customer default flags of the original, and shipping
            // stays unset.
            Assert.True(clone.IsBillingDefault && clone.IsCustomerDefault && !clone.IsShippingDefault);
            Assert.Equal("Bergen", clone.City);
            Assert.Equal("Oslo", service.GetContact(new GetContactRequest { ContactId = oldId }).Contact.City);
        }

        [Fact]
        public void ADefaultTypeBelongsToOneContactOfTheCustomer()
        {
            var customerId = NewCustomer(302);
            var first = NewContact(customerId, "Oslo");
            var second = NewContact(customerId, "Bergen");
            service.SetDefaultContactType(new DefaultContactRequest { ContactId = first, ContactType = ContactType.Shipping });
            // Making the second contact the shipping default takes that flag away from the first.
            // Setting a shipping default sets no billing default.
            service.SetDefaultContactType(new DefaultContactRequest { ContactId = second, ContactType = ContactType.Shipping });

            var contacts = service.GetAllCustomerContacts(new GetCustomerContactsRequest { CustomerId = customerId }).Contacts;
            Assert.Equal(second, Assert.Single(contacts, c => c.IsShippingDefault).Id);
            Assert.DoesNotContain(contacts, c => c.IsBillingDefault);
        }

        [Fact]
        public void ListsACustomersContactsWithAndWithoutTheDefaultOne()
        {
            var customerId = NewCustomer(303);
            var main = NewContact(customerId, "Oslo", true);
            var other = NewContact(customerId, "Bergen");
            // A contact of another customer in the same shop must not appear in this customer's
            // lists.
            NewContact(NewCustomer(303), "Trondheim");

            Assert.Equal(main, service.GetCustomerDefaultContact(new GetCustomerDefaultContactRequest { CustomerId = customerId }).Contact.Id);
            // GetAllCustomerContacts includes the default contact, in creation order.
            // GetCustomerContacts leaves the default out and returns only "other".
            Assert.Equal(new[] { main, other }, service.GetAllCustomerContacts(new GetCustomerContactsRequest { CustomerId = customerId }).Contacts.Select(c => c.Id));
            Assert.Equal(other, Assert.Single(service.GetCustomerContacts(new GetCustomerContactsRequest { CustomerId = customerId }).Contacts).Id);
            // A request with no CustomerId is rejected by validation.
            Assert.Throws<FaultException<ValidationFault>>(() => service.GetCustomerContacts(new GetCustomerContactsRequest()));
        }

        [Fact]
        public void SubscribesAnEmailOnceToAShopsSubscription()
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // The subscription that the service looks up by ShopId and SubscriptionType name
                // must exist before anyone can subscribe.
                db.Subscriptions.Add(new Subscription { ShopId = 304, Name = "Newsletter" });
                db.SubmitChanges();
            }
            var subscription = new Dto.Contacts.ContactSubscription { ShopId = 304, SubscriptionType = "Newsletter", Email = "ann@example.com" };
            var id = service.CreateContactSubscription(new CreateContactSubscriptionRequest { Contact = subscription }).contactSubscriptionId;
            Assert.True(id > 0);

            subscription.Email = "ANN@example.com";
            // Changing only the letter case of the email still gives the "Unique" fault, so the
            // duplicate check ignores case.
            Assert.Equal("Unique", Assert.Throws<FaultException<ContactsFault>>(() => service.CreateContactSubscription(new CreateContactSubscriptionRequest { Contact = subscription })).Message);
            subscription.ShopId = 305;
            // Shop 305 has no "Newsletter" subscription, which gives "NotExist".
            Assert.Equal("NotExist", Assert.Throws<FaultException<ContactsFault>>(() => service.CreateContactSubscription(new CreateContactSubscriptionRequest { Contact = subscription })).Message);

            service.DeleteContactSubscription(new DeleteContactSubscriptionRequest { ContactSubscriptionId = id });
            subscription.ShopId = 304;
            // Once the first entry is deleted, the same email, still in upper case, can subscribe
            // again.
            Assert.True(service.CreateContactSubscription(new CreateContactSubscriptionRequest { Contact = subscription }).contactSubscriptionId > 0);
        }
    }
}

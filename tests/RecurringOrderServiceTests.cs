/*
 * Drives the recurring order service from subscription to charge. Subscribe seeds a shop through
 * the static TestDatabase.Add, places a parent order whose cart line is tied to a recurring
 * profile and reads back the one recurring item this produces. It then stores a card on that item
 * and, by default, moves its next date into the past so it is due. Process runs the shop's
 * recurring batch with the static CardProcessor.Approve flag set for approval or decline. It then
 * returns every order created under the item's parent order. The same number serves as both shop
 * id and customer id.
 */
using System;
using System.Linq;
using System.ServiceModel;
using CardProcessing;
using Telravex.Acs.Dal;
using Telravex.Acs.Dto.Orders;
using Telravex.Acs.Services;
using Telravex.Acs.Services.Faults;
using Telravex.Acs.Services.Messages.RecurringOrders;
using Xunit;
using static Telravex.Acs.Tests.TestDatabase;
using Contact = Telravex.Acs.Dto.Contacts.Contact;
using Item = Telravex.Acs.Dto.Carts.RecurringItem;

namespace Telravex.Acs.Tests
{
    public class RecurringOrderServiceTests
    {
        private readonly RecurringOrderService service = new RecurringOrderService();

        private Item Subscribe(long shopId, bool due = true)
        {
            // Each Add returns the stored entity, so generated ids are read straight from it.
            var productId = Add(new Product { ShopId = shopId, IsActive = true }).ProductId;
            Add(new ProductPrice { ProductId = productId, CurrencyId = Add(new Currency { ShopId = shopId, Code = "USD" }).Id, Price = 10 });
            Add(new PaymentGateway { ShopId = shopId, StatusId = 1 });
            var profileId = Add(new RecurringProfile { ShopId = shopId, InitialCycleDuration = 1, DurationModifierId = 3 }).RecurringProfileId;
            // The cart's customer id is the shop id, which lets Read look items up with one
            // number.
            var cartId = Add(new SelectedList { ShopId = shopId, CustomerId = shopId, ListType = SelectedList.ShoppingCart }).SelectedListId;
            // Quantity 2 at price 10 is what makes the charged amount 20 in the first test.
            Add(new SelectedItem { SelectedListId = cartId, ProductId = productId, Quantity = 2, RecurringProfileId = profileId });
            // Placing the parent order from this cart is what creates the recurring item.
            OrdersLogic.CreateOrder(new Dto.Orders.Order { ShopId = shopId, ShoppingCartId = cartId, CurrencyCode = "USD", ShippingInfo = new Contact { ShopId = shopId } });
            var item = Read(shopId).Single();
            // A window of 27 to 32 days allows for any month length, since the profile moves the
            // item on by one month.
            Assert.InRange(item.NextDate, DateTime.UtcNow.AddDays(27), DateTime.UtcNow.AddDays(32));
            var card = new BillingInfo { CardNumber = "4111111111111111" };
            service.UpdatePaymentProfile(new UpdatePaymentProfileRequest { CustomerId = shopId, ShopId = shopId, RecurringItemId = item.Id, PaymentInfo = card });
            // When due is true the next date becomes yesterday so the batch picks the item up;
            // otherwise it stays about a month ahead.
            item.NextDate = due ? DateTime.UtcNow.AddDays(-1) : item.NextDate;
            service.UpdateRecurringItem(new UpdateRecurringItemRequest { RecurringItem = item });
            return item;
        }

        private Item[] Read(long customerId)
        {
            // Uses the id as both customer and shop, matching how Subscribe seeds them.
            return service.GetRecurringItemsByCustomer(new GetRecurringItemsByCustomerRequest { CustomerId = customerId, ShopId = customerId }).RecurringItems.ToArray();
        }

        private Dal.Order[] Process(Item item, bool approve)
        {
            // CardProcessor.Approve is static, so the finally block resets it even when the batch
            // throws, keeping the setting from leaking into later calls.
            CardProcessor.Approve = approve;
            try
            {
                service.ProcessRecurringOrders(new ProcessRecurringOrdersRequest { ShopId = item.ShopId });
            }
            finally
            {
                CardProcessor.Approve = false;
            }
            // Returns all orders under the parent, including ones from earlier runs, so counts
            // build up across calls.
            return service.GetRecurringOrdersByParent(new GetRecurringOrdersByParentRequest { ParentOrderId = item.ParentOrderId }).Orders.ToArray();
        }

        [Fact]
        public void ChargesADueItemAndMovesItOn()
        {
            var item = Subscribe(1550);
            var order = Process(item, true).Single();
            // The payment is 2 × 10 = 20 with status 2, the order starts as "New" and it ships to
            // the item's contact.
            Assert.Equal((20m, 2L, "New", item.ShippingContactId), (order.Payments.Single().Amount, order.Payments.Single().StatusId, order.OrderStatus.StatusName, order.ShippingContactId));
            // Steps on by one month from the overdue date, not from today.
            Assert.Equal(item.NextDate.AddMonths(1), Read(1550).Single().NextDate);
            var request = new GetRecurringOrdersByCustomerRequest { CustomerId = 1550, ShopId = 1550 };
            Assert.Equal(order.OrderId, service.GetRecurringOrdersByCustomer(request).Orders.Single().OrderId);
        }

        [Fact]
        public void LeavesADeclinedItemDueAndSkipsACancelledOne()
        {
            var item = Subscribe(1551);
            var order = Process(item, false).Single();
            // A declined charge still creates an order, with payment status 3 and order status
            // "Rejected".
            Assert.Equal((3L, "Rejected"), (order.Payments.Single().StatusId, order.OrderStatus.StatusName));
            // The next date stays the same, so the item remains due.
            Assert.Equal(item.NextDate, Read(1551).Single().NextDate);

            service.CancelRecurringEvent(new CancelRecurringEventRequest { RecurringItemId = item.Id });
            // Still only the single rejected order, so a cancelled item is not charged even with
            // approval on.
            Assert.Single(Process(item, true));
            Assert.True(Read(1551).Single().IsCancelled);
        }

        [Fact]
        public void ReadsRecurringItems()
        {
            var item = Subscribe(1552, false);
            var admin = service.GetRecurringItemsByCustomerAdmin(new GetRecurringItemsByCustomerRequest { CustomerId = 1552, ShopId = 1552 }).RecurringItems.Single();
            Assert.Equal((item.Id, 2, item.ParentOrderId), (admin.Id, admin.Quantity, admin.ParentOrderId));
            Assert.Equal(item.ProductId, service.GetRecurringItemById(new GetRecurringItemByIdRequest { RecurringItemId = item.Id }).RecurringItem.ProductId);
            // An unknown id returns a null item rather than a fault.
            Assert.Null(service.GetRecurringItemById(new GetRecurringItemByIdRequest { RecurringItemId = 999999 }).RecurringItem);
            // The item is not due, so the batch creates no order.
            Assert.Empty(Process(item, true));
        }

        [Fact]
        public void UpdatesAnItemAndThePaymentProfile()
        {
            var item = Subscribe(1553, false);
            // The new contact has only a last name, which is checked after the read below.
            service.UpdateRecurringItemShippingContact(new UpdateRecurringItemShippingContactRequest { CustomerId = 1553, ShopId = 1553, RecurringItemId = item.Id, Contact = new Contact { LastName = "Moved" } });
            var card = new BillingInfo { CardType = "MC", CardNumber = "5500000000000004", Contact = new Contact { LastName = "Bill" } };
            service.UpdatePaymentProfile(new UpdatePaymentProfileRequest { CustomerId = 1553, ShopId = 1553, RecurringItemId = item.Id, PaymentInfo = card });

            var updated = Read(1553).Single();
            var profile = service.GetPaymentProfile(new GetPaymentProfileRequest { ShopId = 1553, CustomerId = 1553 }).PaymentProfile;
            // The stored card keeps its type and last four digits, "0004" from the number used
            // here.
            Assert.Equal(("Moved", "MC", "0004"), (ContactsLogic.GetContact(updated.ShippingContactId.Value).LastName, profile.CardType, profile.CardLastDigits));
            Assert.Equal("Bill", ContactsLogic.GetContact(profile.BillingContactId.Value).LastName);
            var other = new UpdatePaymentProfileRequest { CustomerId = 1, ShopId = 1553, RecurringItemId = item.Id, PaymentInfo = card };
            // Customer 1 does not own this item, so updating its payment profile comes back as an
            // unexpected fault.
            Assert.Throws<FaultException<UnexpectedFault>>(() => service.UpdatePaymentProfile(other));
        }
    }
}

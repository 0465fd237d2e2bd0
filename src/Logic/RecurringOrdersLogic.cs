/*
 * Turns order lines tied to a recurring profile into recurring items and later charges each due
 * item as a new order. AddRecurringItems records the items with a first date from Next;
 * ProcessRecurringOrders builds a one-item cart per due item, creates and pays an order through
 * the order and payment logic, links it to the parent order and advances the item's date on
 * approval. The other methods read, edit or cancel items and replace payment or shipping contacts,
 * with Find scoping item access to one customer and shop.
 */
namespace Telravex.Acs.Services
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Telravex.Acs.Dal;
    using Telravex.Acs.Dto.Orders;
    using Telravex.Acs.Dto.ShoppingCarts;
    using Telravex.Acs.Logic;
    using Telravex.Acs.Services.Messages.RecurringOrders;
    using Telravex.Exceptions;

    public static class RecurringOrdersLogic
    {
        /// <summary>
        /// Only adds to the caller's context and never submits, so the caller must call
        /// SubmitChanges; lines without a profile id, and ids with no stored profile, are skipped
        /// without error.
        /// </summary>
        public static void AddRecurringItems(TelravexCommerceServerDataContext db, Dal.Order order, List<LineItem> lines)
        {
            foreach (var line in lines.Where(l => l.RecurringProfileId != null))
            {
                var profile = db.RecurringProfiles.Find(line.RecurringProfileId.Value);
                if (profile != null)
                {
                    // The first charge date is the order's creation time plus one cycle;
                    // order.OrderId is copied as it stands, so the order needs its id before this
                    // runs.
                    db.RecurringItems.Add(new RecurringItem
                    {
                        ShopId = order.ShopId,
                        CustomerId = order.CustomerId,
                        ParentOrderId = order.OrderId,
                        SelectedItemId = line.LineItemId,
                        ProductId = line.ProductId,
                        Quantity = line.Quantity,
                        RecurringProfileId = profile.RecurringProfileId,
                        NextDate = Next(order.DateCreated, profile),
                        ShippingContactId = order.ShippingContactId
                    });
                }
            }
        }

        public static void ProcessRecurringOrders(long shopId)
        {
            var gateway = PaymentGatewaysLogic.GetActiveGateway(shopId);
            using (var db = new TelravexCommerceServerDataContext())
            {
                var now = DateTime.UtcNow;
                // Items are due when NextDate is at or before the current UTC time; ToList fixes
                // the set before the loop adds and submits rows on the same context.
                foreach (var item in db.RecurringItems.Where(i => i.ShopId == shopId && !i.IsCancelled && i.NextDate <= now).ToList())
                {
                    // The card comes from the customer's payment profile in the shop, not the
                    // parent order; a skipped item keeps its date, so a later run retries it.
                    var profile = db.PaymentProfiles.FirstOrDefault(p => p.ShopId == shopId && p.CustomerId == item.CustomerId);
                    if (gateway == null || profile == null || string.IsNullOrEmpty(profile.CardNumber))
                    {
                        continue;
                    }
                    var cart = new SelectedList { ShopId = shopId, CustomerId = item.CustomerId, ListType = SelectedList.ShoppingCart, DateCreated = now };
                    db.SelectedLists.Add(cart);
                    // The cart is submitted on its own so its generated SelectedListId can be put
                    // on the cart item.
                    db.SubmitChanges();
                    db.SelectedItems.Add(new SelectedItem { SelectedListId = cart.SelectedListId, ProductId = item.ProductId, Quantity = item.Quantity });
                    db.SubmitChanges();
                    var currency = PaymentProcessingLogic.GetCurrency(item.ParentOrderId);
                    var billing = new BillingInfo { CardHolderName = profile.CardHolderName, CardType = profile.CardType, CardNumber = profile.CardNumber, ExpiryMonth = profile.ExpiryMonth, ExpiryYear = profile.ExpiryYear };
                    // CreateOrder works from the cart and returns the new order id; the payment
                    // row read next is expected to exist by then, since First throws when none
                    // matches.
                    var orderId = OrdersLogic.CreateOrder(new Dto.Orders.Order { ShopId = shopId, ShoppingCartId = cart.SelectedListId, CustomerId = item.CustomerId, CurrencyCode = currency, BillingInfo = billing });
                    var payment = db.Payments.First(p => p.OrderId == orderId);
                    // The charge is a combined authorize-and-capture; whatever the outcome, the
                    // authorization code and error text are stored and the status is set by name.
                    var approved = gateway.ProcessPayment(PaymentProcessingLogic.GetPayment(payment.PaymentId), orderId, currency, "AUTH_CAPTURE");
                    PaymentProcessingLogic.UpdateAuthorizationCode(payment.PaymentId, gateway.AuthorizationCode);
                    payment.GatewayId = gateway.GatewayId;
                    payment.Comments = gateway.Error;
                    payment.StatusId = db.PaymentStatuses.Where(s => s.StatusName == (approved ? "Completed" : "Failed")).Select(s => s.PaymentStatusId).First();
                    var order = db.Orders.Find(orderId);
                    order.ParentOrderId = item.ParentOrderId;
                    order.BillingContactId = profile.BillingContactId;
                    // The chained assignment gives both the order and its first shipment the
                    // item's shipping contact, overriding whatever order creation put there.
                    order.ShippingContactId = db.Shipments.First(s => s.OrderId == orderId).ShippingContactId = item.ShippingContactId;
                    // On approval the date moves one cycle past the previous due date, not past
                    // now; a profile of 2 with modifier 2 adds 14 days. A rejected order leaves
                    // the date, so the next run charges again.
                    if (approved)
                    {
                        item.NextDate = Next(item.NextDate, db.RecurringProfiles.Find(item.RecurringProfileId));
                    }
                    else
                    {
                        order.OrderStatusId = db.OrderStatuses.Where(s => s.StatusName == "Rejected").Select(s => s.OrderStatusId).First();
                    }
                    db.SubmitChanges();
                }
            }
        }

        public static GetRecurringOrdersByCustomerResponse GetRecurringOrdersByCustomer(GetRecurringOrdersByCustomerRequest request)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Only orders with a parent order id are kept, the field ProcessRecurringOrders
                // fills on each repeat order.
                return new GetRecurringOrdersByCustomerResponse { Orders = db.OrderReadByCustomerId(request.CustomerId, request.ShopId).Where(o => o.ParentOrderId != null).ToList() };
            }
        }

        public static GetRecurringOrdersByParentResponse GetRecurringOrdersByParent(GetRecurringOrdersByParentRequest request)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                return new GetRecurringOrdersByParentResponse { Orders = db.OrderReadByParentId(request.ParentOrderId).ToList() };
            }
        }

        public static GetRecurringItemsByCustomerResponse GetRecurringItemsByCustomer(GetRecurringItemsByCustomerRequest request)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var items = db.RecurringItems.Where(i => i.CustomerId == request.CustomerId && i.ShopId == request.ShopId).OrderBy(i => i.RecurringItemId).ToList();
                return new GetRecurringItemsByCustomerResponse { RecurringItems = items.Select(ToDto).ToList() };
            }
        }

        public static GetRecurringItemByIdResponse GetRecurringItemById(GetRecurringItemByIdRequest request)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var item = db.RecurringItems.Find(request.RecurringItemId);
                return new GetRecurringItemByIdResponse { RecurringItem = item == null ? null : ToDto(item) };
            }
        }

        /// <summary>
        /// Looks the item up by id alone and overwrites quantity, profile and next date; shop,
        /// customer, product and cancellation stay as stored.
        /// </summary>
        public static void UpdateRecurringItem(Dto.Carts.RecurringItem recurringItem)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var item = db.RecurringItems.Find(recurringItem.Id) ?? throw new RecordNotFoundException<RecurringItem>();
                item.Quantity = recurringItem.Quantity;
                item.RecurringProfileId = recurringItem.RecurringProfileId;
                item.NextDate = recurringItem.NextDate;
                db.SubmitChanges();
            }
        }

        /// <summary>
        /// Cancellation is a flag, not a delete; ProcessRecurringOrders skips flagged items, while
        /// the read methods still return them.
        /// </summary>
        public static void CancelRecurringItem(long recurringItemId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                (db.RecurringItems.Find(recurringItemId) ?? throw new RecordNotFoundException<RecurringItem>()).IsCancelled = true;
                db.SubmitChanges();
            }
        }

        public static void UpdatePaymentProfile(long customerId, BillingInfo paymentInfo, long shopId, long recurringItemId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Find throws unless the item belongs to this customer and shop; its parent order
                // id is what the profile update receives.
                OrdersLogic.ProcessCustomerProfile(Find(db, customerId, shopId, recurringItemId).ParentOrderId, paymentInfo, customerId, shopId);
                // Each call with a contact creates a new one and points the customer's payment
                // profile in the shop at it; First throws if no such profile exists.
                if (paymentInfo != null && paymentInfo.Contact != null)
                {
                    paymentInfo.Contact.ShopId = shopId;
                    paymentInfo.Contact.CustomerId = customerId;
                    db.PaymentProfiles.First(p => p.ShopId == shopId && p.CustomerId == customerId).BillingContactId = ContactsLogic.CreateContact(paymentInfo.Contact);
                    db.SubmitChanges();
                }
            }
        }

        public static GetPaymentProfileResponse GetPaymentProfile(long shopId, long customerId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                return new GetPaymentProfileResponse { PaymentProfile = db.PaymentProfiles.FirstOrDefault(p => p.ShopId == shopId && p.CustomerId == customerId) };
            }
        }

        public static void UpdateRecurringItemShippingContact(long customerId, Dto.Contacts.Contact contact, long shopId, long recurringItemId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // The caller's contact object is stamped with shop and customer, then saved as a
                // new contact whose id replaces the item's shipping contact.
                var item = Find(db, customerId, shopId, recurringItemId);
                contact.ShopId = shopId;
                contact.CustomerId = customerId;
                item.ShippingContactId = ContactsLogic.CreateContact(contact);
                db.SubmitChanges();
            }
        }

        /// <summary>
        /// Scopes the lookup to the given customer and shop, so an id that exists under another
        /// customer still raises the not-found exception.
        /// </summary>
        private static RecurringItem Find(TelravexCommerceServerDataContext db, long customerId, long shopId, long recurringItemId)
        {
            return db.RecurringItems.FirstOrDefault(i => i.RecurringItemId == recurringItemId && i.CustomerId == customerId && i.ShopId == shopId)
                ?? throw new RecordNotFoundException<RecurringItem>();
        }

        /// <summary>
        /// Adds one cycle: modifier 1 counts days, 2 weeks, 3 months and any other value years; 3
        /// with modifier 3 adds three months. The same length serves the first date and every later
        /// one.
        /// </summary>
        private static DateTime Next(DateTime date, RecurringProfile profile)
        {
            var n = profile.InitialCycleDuration;
            switch (profile.DurationModifierId)
            {
                case 1:
                    return date.AddDays(n);
                case 2:
                    return date.AddDays(7 * n);
                case 3:
                    return date.AddMonths(n);
                default:
                    return date.AddYears(n);
            }
        }

        private static Dto.Carts.RecurringItem ToDto(RecurringItem item)
        {
            return new Dto.Carts.RecurringItem
            {
                Id = item.RecurringItemId,
                ShopId = item.ShopId,
                CustomerId = item.CustomerId,
                ParentOrderId = item.ParentOrderId,
                ProductId = item.ProductId,
                Quantity = item.Quantity,
                RecurringProfileId = item.RecurringProfileId,
                NextDate = item.NextDate,
                IsCancelled = item.IsCancelled,
                ShippingContactId = item.ShippingContactId
            };
        }
    }
}

/*
 * Turns a shopping cart into a stored order and handles the order's later reads and edits: status
 * and notes, line-item status, contacts, tax rate, the saved payment profile and notification
 * emails. CreateOrder checks the cart and currency, writes the order row, then its details,
 * recurring items, a shipment and a pending payment. It saves in stages because later rows need
 * the OrderId and PaymentId that earlier saves assign. Reads go through the private Detail, which
 * builds an OrderDetail from the order row, GetOrderLineItems and ContactsLogic. Mail turns that
 * detail into template fields for EmailLogic.
 */
namespace Telravex.Acs.Services
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using Telravex.Acs.Dal;
    using Telravex.Acs.Dto.Orders;
    using Telravex.Acs.Services.Logics;
    using Telravex.Acs.Services.Messages.Orders;
    using Telravex.Exceptions;
    using Telravex.Extensions;

    public static class OrdersLogic
    {
        /// <summary>
        /// Precondition: the cart must belong to order.ShopId and still have the shopping-cart list
        /// type, and the currency code must exist for that shop. If either check fails, the method
        /// throws before anything is written.
        /// </summary>
        public static long CreateOrder(Dto.Orders.Order order)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var cart = db.SelectedLists.FirstOrDefault(l => l.SelectedListId == order.ShoppingCartId && l.ShopId == order.ShopId && l.ListType == SelectedList.ShoppingCart)
                    ?? throw new ShoppingCartNotFoundException();
                var currencyId = db.Currencies.Where(c => c.ShopId == order.ShopId && c.Code == order.CurrencyCode).Select(c => (long?)c.Id).FirstOrDefault()
                    ?? throw new CurrencyNotFoundException();
                // Lines are priced in the requested currency and language. This one list feeds the
                // detail rows, the recurring items and the payment amount, so all three agree.
                var lines = ShoppingCartsLogic.GetShoppingCartLineItems(cart.SelectedListId, cart.ShopId, order.CurrencyCode, order.Language);
                // Missing billing info becomes an empty BillingInfo, so the later checks on
                // Contact and CardNumber need no null guard. An empty card number leads to the
                // generic-payment path.
                var billing = order.BillingInfo ?? new BillingInfo();
                // CustomerId falls back to the cart's customer. First() throws if no status is
                // named "New".
                var row = new Dal.Order
                {
                    ShopId = order.ShopId,
                    CustomerId = order.CustomerId ?? cart.CustomerId,
                    SelectedListId = cart.SelectedListId,
                    CurrencyId = currencyId,
                    ShippingContactId = order.ShippingInfo == null ? (long?)null : ContactsLogic.CreateContact(order.ShippingInfo),
                    BillingContactId = billing.Contact == null ? (long?)null : ContactsLogic.CreateContact(billing.Contact),
                    OrderStatusId = db.OrderStatuses.Where(s => s.StatusName == "New").Select(s => s.OrderStatusId).First(),
                    DateCreated = DateTime.UtcNow,
                    Notes = order.Notes
                };
                db.Orders.Add(row);
                // Retypes the cart list to "Order". The order row keeps the link through
                // SelectedListId.
                cart.ListType = "Order";
                // Gives the cart the order's customer only when it had none.
                cart.CustomerId = cart.CustomerId ?? row.CustomerId;
                // This first save assigns row.OrderId, which the detail, shipment and payment rows
                // below need.
                db.SubmitChanges();
                // Per line, GiftRegistryItemId stays null when the line has no gift-registry note.
                // AvailableDownloads comes from the product's MaxDownloads and is 0 when there is
                // no download row or its limit is null.
                db.OrderDetails.AddRange(lines.Select(l => new Dal.OrderDetail
                {
                    OrderId = row.OrderId,
                    ProductId = l.ProductId,
                    Quantity = l.Quantity,
                    Price = l.UnitPrice,
                    GiftRegistryItemId = db.GiftRegistryItemNotes.Where(n => n.SelectedItemId == l.LineItemId).Select(n => (long?)n.GiftRegistryItemId).FirstOrDefault(),
                    AvailableDownloads = db.ProductDigitalDownloads.Where(d => d.ProductId == l.ProductId).Select(d => d.MaxDownloads).FirstOrDefault() ?? 0
                }).ToList());
                // Gets the same context and order row, so whatever it adds shares this unit of
                // work.
                RecurringOrdersLogic.AddRecurringItems(db, row, lines);
                // Creates one shipment aimed at the order's shipping contact, which is null when
                // no shipping info was given.
                db.Shipments.Add(new Shipment { OrderId = row.OrderId, ShippingContactId = row.ShippingContactId });
                // Amount is the sum of line totals: lines of 10.00 and 5.50 give 15.50. First()
                // throws if no status is named "Pending". A GenericPayment is attached only when
                // no card number was given.
                var payment = new Payment
                {
                    OrderId = row.OrderId,
                    StatusId = db.PaymentStatuses.Where(s => s.StatusName == "Pending").Select(s => s.PaymentStatusId).First(),
                    Amount = lines.Sum(l => l.Total),
                    GenericPayment = string.IsNullOrEmpty(billing.CardNumber) ? new GenericPayment { OrderDate = row.DateCreated } : null
                };
                db.Payments.Add(payment);
                // This save assigns payment.PaymentId, which the credit-card row needs.
                db.SubmitChanges();
                if (!string.IsNullOrEmpty(billing.CardNumber))
                {
                    db.CreditCardPayments.Add(new CreditCardPayment
                    {
                        PaymentId = payment.PaymentId,
                        CardHolderName = billing.CardHolderName,
                        CardType = billing.CardType,
                        CardNumber = billing.CardNumber,
                        ExpiryMonth = billing.ExpiryMonth,
                        ExpiryYear = billing.ExpiryYear
                    });
                    db.SubmitChanges();
                }
                return row.OrderId;
            }
        }

        /// <summary>
        /// Notes are always overwritten, even with null. A null or empty status leaves the status
        /// alone, and an unknown status name throws before anything is saved.
        /// </summary>
        public static long UpdateOrder(long orderId, string notes, string status)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var order = db.Orders.Find(orderId) ?? throw new RecordNotFoundException<Dal.Order>();
                order.Notes = notes;
                if (!string.IsNullOrEmpty(status))
                {
                    order.OrderStatusId = db.OrderStatuses.Where(s => s.StatusName == status).Select(s => (long?)s.OrderStatusId).FirstOrDefault()
                        ?? throw new LookupValueDoesNotExistException<OrderStatus>(status);
                }
                db.SubmitChanges();
                return order.OrderId;
            }
        }

        /// <summary>
        /// Loads price and quantity pairs and sums Price × Quantity in memory. An order with no
        /// detail rows gives 0.
        /// </summary>
        public static decimal GetOrderTotal(long orderId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                return db.OrderDetails.Where(d => d.OrderId == orderId).Select(d => new { d.Price, d.Quantity }).ToList().Sum(d => d.Price * d.Quantity);
            }
        }

        /// <summary>
        /// Uses the billing contact and returns null when the order has none. Trim drops the
        /// separator when a name part is missing: null first name and "Lee" give "Lee".
        /// </summary>
        public static string GetOrderCustomerName(Dal.Order order)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var contact = db.Contacts.FirstOrDefault(c => c.ContactId == order.BillingContactId);
                return contact == null ? null : (contact.FirstName + " " + contact.LastName).Trim();
            }
        }

        /// <summary>
        /// Customer view: Detail leaves out Notes and Payments.
        /// </summary>
        public static Dto.Orders.OrderDetail GetOrderDetail(long orderId, string language)
        {
            return Detail(orderId, language, false);
        }

        /// <summary>
        /// Admin view: Detail includes Notes and Payments.
        /// </summary>
        public static Dto.Orders.OrderDetail GetOrderDetailAdmin(long orderId, string language)
        {
            return Detail(orderId, language, true);
        }

        /// <summary>
        /// Rows are sorted by OrderDetailId, so they come back in insertion order. Name is the
        /// translation for the given language, or any translation when language is null. It is null
        /// when none exists.
        /// </summary>
        public static List<OrderLineItem> GetOrderLineItems(long orderId, string language)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var lines = (from d in db.OrderDetails
                             where d.OrderId == orderId
                             orderby d.OrderDetailId
                             select new OrderLineItem
                             {
                                 Id = d.OrderDetailId,
                                 ProductId = d.ProductId,
                                 Name = db.ProductTranslations.Where(t => t.ProductId == d.ProductId && (language == null || t.LanguageLocalization == language)).Select(t => t.Name).FirstOrDefault(),
                                 Quantity = d.Quantity,
                                 Price = d.Price,
                                 Status = d.Status,
                                 AvailableDownloads = d.AvailableDownloads
                             }).ToList();
                // Total is computed in memory after loading: 3 × 4.50 gives 13.50.
                lines.ForEach(l => l.Total = l.Price * l.Quantity);
                return lines;
            }
        }

        /// <summary>
        /// The billing contact's email must match, ignoring case. A missing order, a missing
        /// billing contact or a mismatch all give a null OrderDetail instead of an exception.
        /// </summary>
        public static GetOrderByIdAndEmailResponse GetOrderDetailByEmail(GetOrderByIdAndEmailRequest request)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var email = (from o in db.Orders
                             from c in db.Contacts
                             where o.OrderId == request.OrderId && c.ContactId == o.BillingContactId
                             select c.Email).FirstOrDefault();
                // A null stored email never matches, even when the request's address is also null.
                var matches = email != null && string.Equals(email, request.EmailAddress, StringComparison.OrdinalIgnoreCase);
                return new GetOrderByIdAndEmailResponse { OrderDetail = matches ? Detail(request.OrderId, request.Language, false) : null };
            }
        }

        /// <summary>
        /// Stores the status string as given. It throws only when the detail row does not exist.
        /// </summary>
        public static UpdateLineItemStatusResponse UpdateLineItemStatus(UpdateLineItemStatusRequest request)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var line = db.OrderDetails.Find(request.OrderDetailId) ?? throw new RecordNotFoundException<Dal.OrderDetail>();
                line.Status = request.Status;
                db.SubmitChanges();
                return new UpdateLineItemStatusResponse();
            }
        }

        /// <summary>
        /// "Today" starts at UTC midnight, so the day is counted in UTC rather than local time.
        /// </summary>
        public static GetTodaysOrderStatsResponse GetTodaysShopStats(long shopId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var today = DateTime.UtcNow.Date;
                var orders = db.Orders.Where(o => o.ShopId == shopId && o.DateCreated >= today);
                // The orders query is reused as a subquery, so detail rows are filtered in the
                // database. ItemCount sums quantities, not rows.
                var lines = db.OrderDetails.Where(d => orders.Any(o => o.OrderId == d.OrderId)).Select(d => new { d.Price, d.Quantity }).ToList();
                return new GetTodaysOrderStatsResponse { OrderCount = orders.Count(), ItemCount = lines.Sum(l => l.Quantity), OrderTotal = lines.Sum(l => l.Price * l.Quantity) };
            }
        }

        /// <summary>
        /// Sends the customer view to the billing contact's email. The address is null when the
        /// order has no billing contact.
        /// </summary>
        public static SendOrderEmailResponse SendOrderEmail(SendOrderEmailRequest request)
        {
            var order = Detail(request.OrderId, request.Language, false);
            Mail(order, request.TemplateName, order.BillingContact == null ? null : order.BillingContact.Email);
            return new SendOrderEmailResponse();
        }

        /// <summary>
        /// Sends the admin view to the address the caller gives.
        /// </summary>
        public static EmailWarehouseAboutOrderResponse SendWarehouseEmail(EmailWarehouseAboutOrderRequest request)
        {
            Mail(Detail(request.OrderId, request.Language, true), request.TemplateName, request.EmailAddress);
            return new EmailWarehouseAboutOrderResponse();
        }

        /// <summary>
        /// Looks up a tax rate from the order's shipping contact and returns 0 when no rate is
        /// found.
        /// </summary>
        public static GetTaxRateForOrderResponse GetTaxRateForOrder(GetTaxRateForOrderRequest request)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var order = db.Orders.Find(request.OrderId) ?? throw new RecordNotFoundException<Dal.Order>();
                var contact = db.Contacts.FirstOrDefault(c => c.ContactId == order.ShippingContactId);
                // Keys are in priority order. A US/CA contact gives "US/CA", then "US", then
                // "Default". Without a shipping contact only "Default" is tried.
                var keys = contact == null ? new List<string>() : new List<string> { contact.Country + "/" + contact.State, contact.Country };
                keys.Add("Default");
                var rates = db.ShopConfigurations.Where(c => c.ShopId == order.ShopId && c.Type == "TaxRate" && keys.Contains(c.Key)).ToList();
                // Walks the keys in order and takes the first one that has a configured row. If
                // the shop has both "US" and "Default" rows, "US" wins for that contact.
                var rate = keys.Select(k => rates.FirstOrDefault(r => r.Key == k)).FirstOrDefault(r => r != null);
                // The value is parsed with the invariant culture, so "0.0825" parses the same on
                // any server. A non-numeric value throws FormatException.
                return new GetTaxRateForOrderResponse { TaxRate = rate == null ? 0 : decimal.Parse(rate.Value, CultureInfo.InvariantCulture) };
            }
        }

        /// <summary>
        /// Saves the billing card details as the customer's payment profile for the shop. Keeps one
        /// profile per shop and customer: it is created on first use and overwritten after that.
        /// </summary>
        public static void ProcessCustomerProfile(long orderId, BillingInfo billingInfo, long? customerId, long shopId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var order = db.Orders.Find(orderId) ?? throw new RecordNotFoundException<Dal.Order>();
                // The explicit customerId wins over the order's own customer.
                customerId = customerId ?? order.CustomerId;
                // With no customer or no billing info there is nothing to store, so it returns
                // without saving.
                if (customerId == null || billingInfo == null)
                {
                    return;
                }
                var profile = db.PaymentProfiles.FirstOrDefault(p => p.ShopId == shopId && p.CustomerId == customerId);
                if (profile == null)
                {
                    profile = new PaymentProfile { ShopId = shopId, CustomerId = customerId.Value };
                    db.PaymentProfiles.Add(profile);
                }
                var number = billingInfo.CardNumber ?? string.Empty;
                profile.BillingContactId = order.BillingContactId;
                profile.CardHolderName = billingInfo.CardHolderName;
                profile.CardType = billingInfo.CardType;
                // Keeps the last four characters: "1234567890123456" gives "3456". A shorter
                // number is kept whole, and null gives an empty string.
                profile.CardLastDigits = number.Substring(Math.Max(0, number.Length - 4));
                profile.CardNumber = billingInfo.CardNumber;
                profile.ExpiryMonth = billingInfo.ExpiryMonth;
                profile.ExpiryYear = billingInfo.ExpiryYear;
                db.SubmitChanges();
            }
        }

        /// <summary>
        /// Creates a new contact instead of editing the old one, then points both the shipment and
        /// its order at it. The contact's ShopId is replaced with the order's shop.
        /// </summary>
        public static long UpdateShippingContact(Dto.Contacts.Contact contact, long shipmentId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var shipment = db.Shipments.Find(shipmentId) ?? throw new RecordNotFoundException<Shipment>();
                var order = db.Orders.Find(shipment.OrderId);
                contact.ShopId = order.ShopId;
                shipment.ShippingContactId = order.ShippingContactId = ContactsLogic.CreateContact(contact);
                db.SubmitChanges();
                return shipment.ShippingContactId.Value;
            }
        }

        /// <summary>
        /// The payment is used only to find its order. The new billing contact is stored on the
        /// order.
        /// </summary>
        public static long UpdateBillingContact(Dto.Contacts.Contact contact, long paymentId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var payment = db.Payments.Find(paymentId) ?? throw new RecordNotFoundException<Payment>();
                var order = db.Orders.Find(payment.OrderId);
                contact.ShopId = order.ShopId;
                order.BillingContactId = ContactsLogic.CreateContact(contact);
                db.SubmitChanges();
                return order.BillingContactId.Value;
            }
        }

        /// <summary>
        /// Returns every status row, ordered by id.
        /// </summary>
        public static List<OrderStatus> GetVisibleOrderStatuses()
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                return db.OrderStatuses.OrderBy(s => s.OrderStatusId).ToList();
            }
        }

        /// <summary>
        /// Builds the order view shared by the public methods. admin decides whether Notes and
        /// Payments are filled in. It throws when OrderReadById yields no order.
        /// </summary>
        private static Dto.Orders.OrderDetail Detail(long orderId, string language, bool admin)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var order = db.OrderReadById(orderId).SingleRecord() ?? throw new RecordNotFoundException<Dal.Order>();
                var lines = GetOrderLineItems(orderId, language);
                return new Dto.Orders.OrderDetail
                {
                    OrderId = order.OrderId,
                    ExternalId = order.ExternalId,
                    ShopId = order.ShopId,
                    CustomerId = order.CustomerId,
                    OrderDate = order.DateCreated,
                    OrderStatus = order.OrderStatus.StatusName,
                    CurrencyCode = db.Currency_ReadById(order.CurrencyId).Select(c => c.Code).FirstOrDefault(),
                    Total = lines.Sum(l => l.Total),
                    Notes = admin ? order.Notes : null,
                    ShippingContact = order.ShippingContactId == null ? null : ContactsLogic.GetContact(order.ShippingContactId.Value),
                    BillingContact = order.BillingContactId == null ? null : ContactsLogic.GetContact(order.BillingContactId.Value),
                    Shipments = db.Shipments.Where(s => s.OrderId == orderId).ToList(),
                    Payments = admin ? order.Payments : null,
                    LineItems = lines
                };
            }
        }

        /// <summary>
        /// Turns an order detail into name/value fields for an email template.
        /// </summary>
        private static void Mail(Dto.Orders.OrderDetail order, string templateName, string emailAddress)
        {
            // A missing billing contact becomes an empty contact, so the name fields are null
            // instead of throwing. The shipping address falls back to the billing contact.
            var billing = order.BillingContact ?? new Dto.Contacts.Contact();
            var shipping = order.ShippingContact ?? billing;
            // Invariant formatting keeps numbers the same on any server: 15.5 becomes "15.50".
            var culture = CultureInfo.InvariantCulture;
            EmailLogic.Send(order.ShopId, templateName, new Dictionary<string, string>
            {
                { "EmailAddress", emailAddress },
                { "OrderId", order.OrderId.ToString(culture) },
                { "FirstName", billing.FirstName },
                { "LastName", billing.LastName },
                { "OrderTotal", order.Total.ToString("0.00", culture) },
                { "CurrencyCode", order.CurrencyCode },
                { "ShippingAddress", string.Join(", ", new[] { shipping.Address1, shipping.City, shipping.State, shipping.PostalCode, shipping.Country }.Where(s => !string.IsNullOrEmpty(s))) },
                { "LineItems", string.Join(Environment.NewLine, order.LineItems.Select(l => l.Quantity + " x " + l.Name + " " + l.Total.ToString("0.00", culture))) }
            });
        }
    }
}

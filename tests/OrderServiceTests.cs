/*
 * Runs the order service end to end against the test database. Each test seeds a currency and a
 * priced product with two translations and a download limit, then places orders through shopping
 * carts. The tests check listing, search, detail views, line and contact updates, payment-profile
 * storage, daily stats, templated mail and tax lookup. AddProduct and Place are the seeding path
 * every test uses. Each test uses its own shop id, so the shop-scoped queries see only the rows it
 * created. The data context and the shipping service are called directly where the order service
 * alone cannot set up the state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using Telravex.Acs.Dal;
using Telravex.Acs.Dto.Orders;
using Telravex.Acs.Services;
using Telravex.Acs.Services.Faults;
using Telravex.Acs.Services.Messages.Orders;
using Telravex.Acs.Services.Messages.ShippingMethods;
using Xunit;
using static Telravex.Acs.Tests.TestDatabase;
using Contact = Telravex.Acs.Dto.Contacts.Contact;
using Order = Telravex.Acs.Dto.Orders.Order;

namespace Telravex.Acs.Tests
{
    public class OrderServiceTests
    {
        /// <summary>
        /// xUnit creates a new class instance for each fact, so every test gets its own service
        /// object.
        /// </summary>
        private readonly OrderService service = new OrderService();

        /// <summary>
        /// Seeds an active product in the shop and returns its id. The product has a USD currency,
        /// a price of 10, an en-US name "Lamp", an fr-FR name "Lampe" and a digital download
        /// allowing 3 downloads. The order amounts, detail language and download counts asserted
        /// below all derive from these values.
        /// </summary>
        private static long AddProduct(long shopId)
        {
            var currencyId = Add(new Currency { ShopId = shopId, Code = "USD" }).Id;
            var productId = Add(new Product { ShopId = shopId, IsActive = true }).ProductId;
            Add(new ProductTranslation { ProductId = productId, LanguageLocalization = "en-US", Name = "Lamp" });
            Add(new ProductTranslation { ProductId = productId, LanguageLocalization = "fr-FR", Name = "Lampe" });
            Add(new ProductPrice { ProductId = productId, CurrencyId = currencyId, Price = 10 });
            Add(new ProductDigitalDownload { ProductId = productId, MaxDownloads = 3 });
            return productId;
        }

        private long Place(long shopId, long productId, int quantity, string lastName, string country = "US", string state = "CA", long? customerId = null)
        {
            var cartId = Add(new SelectedList { ShopId = shopId, ListType = SelectedList.ShoppingCart, DateCreated = DateTime.UtcNow }).SelectedListId;
            Add(new SelectedItem { SelectedListId = cartId, ProductId = productId, Quantity = quantity });
            var contact = new Contact { ShopId = shopId, FirstName = "Ann", LastName = lastName, Email = lastName + "@x.test", Address1 = "1 Main St", Country = country, State = state };
            var order = new Order { ShopId = shopId, ShoppingCartId = cartId, CustomerId = customerId, CurrencyCode = "USD", ShippingInfo = contact, BillingInfo = new BillingInfo { Contact = contact } };
            return service.CreateOrder(new CreateOrderRequest { Order = order }).OrderId;
        }

        [Fact]
        public void CreatesUpdatesListsAndSearchesOrders()
        {
            // Two orders for customer 1300: first is 2 × 10 = 20 and second is 1 × 10 = 10.
            var product = AddProduct(1300);
            var first = Place(1300, product, 2, "Smith", customerId: 1300);
            var second = Place(1300, product, 1, "Jones", customerId: 1300);
            // Cart id 999999 is never created, so CreateOrder must fault with ShoppingCartNotFound
            // rather than make an order.
            var missing = new CreateOrderRequest { Order = new Order { ShopId = 1300, ShoppingCartId = 999999, CurrencyCode = "USD" } };
            Assert.Equal(OrdersFault.FaultDetail.ShoppingCartNotFound, Assert.Throws<FaultException<OrdersFault>>(() => service.CreateOrder(missing)).Detail.Detail);

            // Only the second order is marked Shipped; the first keeps the New status it was
            // created with.
            service.UpdateOrder(new UpdateOrderRequest { OrderId = second, Notes = "gift", OrderStatus = "Shipped" });
            var orders = service.GetOrders(new GetOrdersRequest { CustomerId = 1300, ShopId = 1300 }).Orders;
            // The expected listing puts second before first, the later order ahead of the earlier,
            // with amounts of quantity times the price of 10.
            Assert.Equal(new[] { (second, 10m, "Shipped"), (first, 20m, "New") }, orders.Select(o => (o.Id, o.OrderAmount, o.OrderStatus)));
            var shipping = new ShippingMethodService();
            // A separate data context finds each order's shipment; Single requires exactly one
            // shipment per placed order.
            using (var db = new TelravexCommerceServerDataContext())
            {
                // A label with a fixed tracking number is attached to the second order's shipment;
                // the combined search further down uses it.
                var saved = new ShippingLabel { TrackingNumber = "1Z999AA10123456784" };
                shipping.SaveShippingLabelsByShipment(new SaveShipLabelsByShipmentRequest { ShipmentId = db.Shipments.Single(s => s.OrderId == second).ShipmentId, ShippingLabels = new List<ShippingLabel> { saved } });
                // For the first order the shipping service produces the label itself, so its
                // tracking number is read back rather than fixed, and searching by it must find
                // only the first order.
                var created = new GeteShipLabelsByShipmentFromeShipRequest { ShipmentId = db.Shipments.Single(s => s.OrderId == first).ShipmentId, ServiceName = "eShip Ground" };
                var trackingNumber = shipping.GetShippingLabelFromeShip(created).ShippingLabels.Single().TrackingNumber;
                Assert.Equal(first, service.GetOrdersBySearch(new GetOrdersBySearchRequest { ShopId = 1300, TrackingNumber = trackingNumber }).Orders.Single().Id);
            }
            // "Smi" is only the start of Smith, so the billing-name match is partial; the result
            // also carries the currency code and the contact's first and last name joined.
            var found = service.GetOrdersBySearch(new GetOrdersBySearchRequest { ShopId = 1300, BillingLastName = "Smi" }).Orders.Single();
            Assert.Equal((first, "USD", "Ann Smith"), (found.Id, found.OrderCurrency, found.CustomerName));
            // All criteria must match together: the stored tracking number, the Shipped status and
            // the Jones email all point at the second order.
            var search = new GetOrdersBySearchRequest { ShopId = 1300, TrackingNumber = "1Z999AA10123456784", OrderStatusName = "Shipped", EmailAddress = "Jones@x.test" };
            Assert.Equal(second, service.GetOrdersBySearch(search).Orders.Single().Id);
            // Both orders contain the product named Lamp, so "amp" matches two rows. With
            // descending sort and one row per page, page 2 holds the first order while
            // TotalRowCount still counts both.
            search = new GetOrdersBySearchRequest { ShopId = 1300, ProductName = "amp", SortOrder = "DESC", PageNumber = 2, RowsPerPage = 1 };
            var page = service.GetOrdersBySearch(search);
            Assert.Equal((first, 2), (page.Orders.Single().Id, page.TotalRowCount));
        }

        [Fact]
        public void ReadsAnOrderForCustomerAndAdmin()
        {
            // The order is 3 units at 10, so the expected total is 30; no customer id is given.
            var id = Place(1310, AddProduct(1310), 3, "Brown");
            // Notes are saved here so the checks below can show that only the admin view returns
            // them.
            service.UpdateOrder(new UpdateOrderRequest { OrderId = id, Notes = "call first" });

            // Asking in fr-FR returns the French product name. The customer view gives Notes as
            // null even though notes were just saved.
            var detail = service.GetOrderDetails(new GetOrderDetailsRequest { OrderId = id, Language = "fr-FR" }).OrderDetail;
            Assert.Equal(("Lampe", 30m, "USD", "New", null), (detail.LineItems.Single().Name, detail.Total, detail.CurrencyCode, detail.OrderStatus, detail.Notes));
            // The admin view returns the notes and a single payment equal to the order total of
            // 30.
            var admin = service.GetOrderDetailsAdmin(new GetOrderDetailsRequest { OrderId = id }).OrderDetail;
            Assert.Equal(("call first", 30m), (admin.Notes, admin.Payments.Single().Amount));
            Assert.Equal(id, service.GetOrderByIdAndEmail(new GetOrderByIdAndEmailRequest { OrderId = id, EmailAddress = "BROWN@x.test" }).OrderDetail.OrderId);
            Assert.Null(service.GetOrderByIdAndEmail(new GetOrderByIdAndEmailRequest { OrderId = id, EmailAddress = "other@x.test" }).OrderDetail);
        }

        [Fact]
        public void KeepsLinesContactsAndThePaymentProfileUpToDate()
        {
            var id = Place(1320, AddProduct(1320), 1, "Green", customerId: 1320);
            var detail = service.GetOrderDetailsAdmin(new GetOrderDetailsRequest { OrderId = id }).OrderDetail;
            var lineId = detail.LineItems.Single().Id;
            // The line status is free text and is read back unchanged below.
            service.UpdateLineItemStatus(new UpdateLineItemStatusRequest { OrderDetailId = lineId, Status = "Backordered" });
            // This call takes only the line id and is expected to lower the line's available
            // downloads from the product's 3 to 2.
            service.UpdateDigitalDownloadAvialableLimit(new UpdateDigitalDownloadAvialableLimitRequest { OrderDetailId = lineId });
            var line = service.GetOrderLineItems(new GetOrderLineItemsRequest { OrderId = id }).OrderLineItems.Single();
            Assert.Equal(("Backordered", 2), (line.Status, line.AvailableDownloads));

            // Contacts carrying only a last name are enough here. The shipping contact is
            // addressed by shipment and the billing contact by payment. The new billing contact id
            // is kept to compare with the payment profile.
            service.UpdateShippingContact(new UpdateShippingContactRequest { ShipmentId = detail.Shipments.Single().ShipmentId, Contact = new Contact { LastName = "Moved" } });
            var billTo = service.UpdateBillingContact(new UpdateBillingContactRequest { PaymentId = detail.Payments.Single().PaymentId, Contact = new Contact { LastName = "Payer" } }).ContactId;
            // The order is reread through the customer view to confirm both contact changes are
            // visible there.
            detail = service.GetOrderDetails(new GetOrderDetailsRequest { OrderId = id }).OrderDetail;
            Assert.Equal(("Moved", "Payer"), (detail.ShippingContact.LastName, detail.BillingContact.LastName));

            // ProcessOrder receives the card data on the order. The test expects a payment profile
            // for this shop and customer holding the card's last four digits, the billing contact
            // created above and the expiry year.
            var billing = new BillingInfo { CardHolderName = "A Green", CardNumber = "4111111111111111", ExpiryMonth = 5, ExpiryYear = 2030 };
            service.ProcessOrder(new ProcessOrderRequest { OrderId = id, Order = new Order { ShopId = 1320, CustomerId = 1320, BillingInfo = billing } });
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Single fails if processing stored zero or several profiles for this shop and
                // customer.
                var profile = db.PaymentProfiles.Single(p => p.ShopId == 1320 && p.CustomerId == 1320);
                Assert.Equal(("1111", billTo, 2030), (profile.CardLastDigits, profile.BillingContactId, profile.ExpiryYear));
            }
        }

        [Fact]
        public void GivesTodaysFiguresAndMailsCustomerAndWarehouse()
        {
            // Two orders in one shop give 2 + 1 = 3 items and 20 + 10 = 30 total, which today's
            // stats must report with an order count of 2.
            var product = AddProduct(1330);
            Place(1330, product, 2, "White");
            var id = Place(1330, product, 1, "Black");
            var stats = service.GetTodaysOrderStats(new GetTodaysOrderStatsRequest { ShopId = 1330 });
            Assert.Equal((2, 3, 30m), (stats.OrderCount, stats.ItemCount, stats.OrderTotal));

            // Templates are shop configuration rows of type EmailTemplate, looked up by key;
            // bracketed placeholders are filled from the order.
            Add(new ShopConfiguration { ShopId = 1330, Type = "EmailTemplate", Key = "Order1330", Value = "Dear [LastName]: [LineItems]" });
            Add(new ShopConfiguration { ShopId = 1330, Type = "EmailTemplate", Key = "Warehouse1330", Value = "Ship [OrderId] to [ShippingAddress]" });
            // A fresh temp directory named by a new GUID, so only this test's messages are read
            // back from it.
            var mail = Path.Combine(Path.GetTempPath(), "acs-mail-" + Guid.NewGuid().ToString("N"));
            // PickupDirectory is static, so setting it affects every later mail in the process; it
            // directs outgoing mail to files that can be read back.
            EmailLogic.PickupDirectory = mail;
            service.SendOrderEmail(new SendOrderEmailRequest { OrderId = id, TemplateName = "Order1330", Language = "en-US" });
            service.EmailWarehouseAboutOrder(new EmailWarehouseAboutOrderRequest { OrderId = id, TemplateName = "Warehouse1330", EmailAddress = "wh@x.test" });
            var mails = Directory.GetFiles(mail).Select(File.ReadAllText).ToList();
            // [LastName] becomes Black and [LineItems] becomes quantity, name and price with two
            // decimals, giving 1 x Lamp 10.00; the customer copy is addressed to the order's
            // email.
            Assert.Contains(mails, m => m.Contains("Black@x.test") && m.Contains("Dear Black: 1 x Lamp 10.00"));
            // The warehouse copy goes to the address in the request, and [ShippingAddress] joins
            // street, state and country with commas.
            Assert.Contains(mails, m => m.Contains("wh@x.test") && m.Contains("Ship " + id + " to 1 Main St, CA, US"));
            // An unknown template key surfaces as UnexpectedFault rather than a typed order fault.
            Assert.Throws<FaultException<UnexpectedFault>>(() => service.SendOrderEmail(new SendOrderEmailRequest { OrderId = id, TemplateName = "None1330" }));
        }

        [Fact]
        public void TakesTheTaxRateFromTheShippingCountryAndState()
        {
            var product = AddProduct(1340);
            // Tax rates are keyed by country/state, with a Default row for addresses that match no
            // key.
            Add(new ShopConfiguration { ShopId = 1340, Type = "TaxRate", Key = "US/CA", Value = "7.25" });
            Add(new ShopConfiguration { ShopId = 1340, Type = "TaxRate", Key = "Default", Value = "1.5" });
            decimal Tax(long orderId) => service.GetTaxRateForOrder(new GetTaxRateForOrderRequest { OrderId = orderId }).TaxRate;

            // US/CA matches the exact key and gives 7.25. FR with no state falls back to Default,
            // 1.5. Shop 1341 has no TaxRate rows at all, so its rate is 0 rather than a fault.
            Assert.Equal(7.25m, Tax(Place(1340, product, 1, "Tax", "US", "CA")));
            Assert.Equal(1.5m, Tax(Place(1340, product, 1, "Tax", "FR", null)));
            Assert.Equal(0m, Tax(Place(1341, AddProduct(1341), 1, "Tax")));
        }
    }
}

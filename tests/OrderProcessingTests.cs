/*
 * Runs the order-submission workflow end to end. Each test seeds a shop with a cart line tied to a
 * gift registry item, a USD currency, one payment gateway and two e-mail templates. It creates the
 * order through OrderService and submits it through OrderProcessingService, either built
 * in-process by WorkflowServiceHost or reached over SOAP. The card processor's answer is set
 * through the static CardProcessor.Approve, and mail goes to a pickup folder. Results are checked
 * in the database (order and payment status, and the registry item's purchased quantity) and in
 * the mail files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using CardProcessing;
using Telravex.Acs.Dal;
using Telravex.Acs.Dto;
using Telravex.Acs.Services;
using Telravex.Acs.Services.Messages.GiftRegistries;
using Telravex.Acs.Services.Messages.OrderProcessing;
using Telravex.Acs.Services.Messages.Orders;
using Xunit;
using Pay = Telravex.Acs.Dto.OrderProcessing;

namespace Telravex.Acs.Tests
{
    public class OrderProcessingTests
    {
        /// <summary>
        /// One mail folder is used for all tests of the class. Checks look for text containing the
        /// shop id, so each test's mail is found among the others.
        /// </summary>
        private static readonly string Mail = Path.Combine(Path.GetTempPath(), "acs-mail-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// The shopId also serves as the registry id of the seeded item, so AssertApproved can find
        /// the item by request.ShopId.
        /// </summary>
        private static SubmitOrderRequest Order(long shopId, params Pay.Payment[] payments)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var item = new GiftRegistryItem { GiftRegistryId = shopId, ProductId = 1, QuantityRequested = 3 };
                var cart = new SelectedList { ShopId = shopId, ListType = SelectedList.ShoppingCart };
                db.AddRange(item, cart, new Currency { ShopId = shopId, Code = "USD" }, new PaymentGateway { ShopId = shopId, Name = "Card", StatusId = 1 },
                    new ShopConfiguration { ShopId = shopId, Type = "EmailTemplate", Key = "Paid", Value = "Paid order [No]" },
                    new ShopConfiguration { ShopId = shopId, Type = "EmailTemplate", Key = "Failed", Value = "Failed order [No]" });
                // Saved first so that cart.SelectedListId is filled in before the line refers to
                // it.
                db.SubmitChanges();
                var line = new SelectedItem { SelectedListId = cart.SelectedListId, ProductId = 1, Quantity = 2 };
                db.Add(line);
                db.SubmitChanges();
                // The note links the cart line, quantity 2, to the registry item. AssertApproved
                // expects that 2 as the item's QuantityPurchased.
                new GiftRegistryService().AddGiftRegistryItemNote(new AddGiftRegistryItemNoteRequest { SelectedItemId = line.SelectedItemId, GiftRegistryItemId = item.GiftRegistryItemId, Note = "For you" });
                var order = new Telravex.Acs.Dto.Orders.Order { ShopId = shopId, ShoppingCartId = cart.SelectedListId, CurrencyCode = "USD" };
                // The token No carries the shop id, so the template 'Paid order [No]' is expected
                // in the mail as, for example, 'Paid order 1600'.
                return new SubmitOrderRequest
                {
                    ShopId = shopId, OrderId = new OrderService().CreateOrder(new CreateOrderRequest { Order = order }).OrderId, Payments = payments.ToList(), PaymentSuccessEmailTemplate = "Paid", PaymentErrorEmailTemplate = "Failed",
                    EmailTemplateTokenValues = new List<TokenValue> { new TokenValue { Key = "EmailAddress", Value = "buyer@x.test" }, new TokenValue { Key = "No", Value = shopId.ToString() } }
                };
            }
        }

        /// <summary>
        /// Points EmailLogic at the mail folder, sets the card processor's answer and submits the
        /// order. When no service is given, it builds one in-process. Approve is reset to false in
        /// finally so that a later submission does not inherit an approval.
        /// </summary>
        private static void Submit(SubmitOrderRequest request, IOrderProcessingService service = null, bool approve = true)
        {
            EmailLogic.PickupDirectory = Mail;
            service = service ?? (IOrderProcessingService)WorkflowServiceHost.CreateService(typeof(OrderProcessingService), typeof(IOrderProcessingService));
            CardProcessor.Approve = approve;
            try
            {
                // The order id is passed apart from the request. Only a non-null reply is checked
                // here, and the tests read outcomes from the database.
                Assert.NotNull(service.SubmitOrder(request.OrderId, request));
            }
            finally
            {
                CardProcessor.Approve = false;
            }
        }

        private static void AssertApproved(SubmitOrderRequest request)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // An approved order is expected at status 1, and its registry item at a purchased
                // quantity of 2.
                Assert.Equal(1, db.Orders.Find(request.OrderId).OrderStatusId);
                Assert.Equal(2, db.GiftRegistryItems.Single(i => i.GiftRegistryId == request.ShopId).QuantityPurchased);
            }
            // Every mail file is read, and at least one must hold the rendered success template
            // for this shop.
            Assert.Contains(Directory.GetFiles(Mail).Select(File.ReadAllText), m => m.Contains("Paid order " + request.ShopId));
        }

        [Fact]
        public void StoresAndCompletesCardAndBankPaymentsOfAnApprovedOrder()
        {
            var request = Order(1600, new Pay.CreditCardPayment { CardNumber = "4111", TransactionId = "T1", Amount = 10 }, new Pay.BankPayment { AccountNumber = "99", TransactionId = "T2", Amount = 5 });
            Submit(request);
            using (var db = new TelravexCommerceServerDataContext())
            {
                var gatewayId = db.PaymentGateways.Single(g => g.ShopId == 1600).PaymentGatewayId;
                // Skip(1) passes over the order's first payment row. The remaining rows must
                // match, in order, the Ids on the request's two payment objects.
                var payments = db.Payments.Where(p => p.OrderId == request.OrderId).OrderBy(p => p.PaymentId).Skip(1).ToList();
                Assert.Equal(request.Payments.Select(p => p.Id), payments.Select(p => p.PaymentId));
                // Both stored payments are expected at status 2 with the shop's gateway id.
                Assert.All(payments, p => Assert.Equal((2L, (long?)gatewayId), (p.StatusId, p.GatewayId)));
                // Card and bank details sit in their own tables, found by the same PaymentId.
                var card = db.CreditCardPayments.Find(payments[0].PaymentId);
                var bank = db.BankPayments.Find(payments[1].PaymentId);
                Assert.Equal(("4111", "T1", "99", "T2"), (card.CardNumber, card.TransactionId, bank.AccountNumber, bank.TransactionId));
            }
            AssertApproved(request);
        }

        [Fact]
        public void RejectsAnOrderWhosePaymentIsDeclinedOrHasNoActiveGateway()
        {
            var declined = Order(1630, new Pay.CreditCardPayment { CardNumber = "4111", Amount = 10 });
            // With approve false, the card processor declines shop 1630's payment.
            Submit(declined, approve: false);
            var noGateway = Order(1640, new Pay.BankPayment { AccountNumber = "99", Amount = 5 });
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Shop 1640's only gateway is switched from status 1 to status 2 before
                // submitting. The test expects its bank payment to fail the same way as a declined
                // card.
                db.PaymentGateways.Single(g => g.ShopId == 1640).StatusId = 2;
                db.SubmitChanges();
            }
            Submit(noGateway);
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Both rejected orders must end at status 4, with their first payment at status 3.
                Assert.All(new[] { declined, noGateway }, r => Assert.Equal((4L, 3L), (db.Orders.Find(r.OrderId).OrderStatusId, db.Payments.Find(r.Payments[0].Id).StatusId)));
            }
            // Only the declined order is checked for the failure mail.
            Assert.Contains(Directory.GetFiles(Mail).Select(File.ReadAllText), m => m.Contains("Failed order 1630"));
        }

        [Fact]
        public void LetsAnOrderWithoutPaymentsGoOnAsApproved()
        {
            var request = Order(1610);
            // Payments is null rather than an empty list, and the order must still end up
            // approved.
            request.Payments = null;
            Submit(request);
            AssertApproved(request);
        }

        [Fact]
        public void SubmitsAnOrderOverSoap()
        {
            // A free loopback port is picked and then released for the app to bind.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // The Smtp pickup setting sends the host's mail to the same folder that the checks
            // read.
            var app = Program.Build(new[] { "--urls", url, "--ConnectionStrings:TelravexCommerceServer=Data Source=" + TestDatabase.DatabaseFile, "--Smtp:PickupDirectory=" + Mail });
            app.StartAsync().GetAwaiter().GetResult();
            try
            {
                var factory = new ChannelFactory<IOrderProcessingService>(new BasicHttpBinding(), new EndpointAddress(url + "/OrderProcessingService.svc"));
                var request = Order(1620, new Pay.CreditCardPayment { CardNumber = "4111", TransactionId = "T3", Amount = 7 });
                // Passing the SOAP channel makes Submit call the service over HTTP instead of
                // building it in-process.
                Submit(request, factory.CreateChannel());
                factory.Close();
                AssertApproved(request);
            }
            finally
            {
                app.StopAsync().GetAwaiter().GetResult();
            }
        }
    }
}

/*
 * Tests card payment processing against seeded rows, using the static CardProcessor.Approve flag
 * to choose an approved or declined outcome. AddCardPayment builds the currency, gateway, order,
 * payment and card rows a payment needs and returns the matching request. AuthorizationCode reads
 * back what processing stored on the card row.
 */
using System;
using CardProcessing;
using Telravex.Acs.Dal;
using Telravex.Acs.Services;
using Telravex.Acs.Services.Messages.PaymentProcessing;
using Xunit;

namespace Telravex.Acs.Tests
{
    public class PaymentProcessingServiceTests
    {
        private readonly PaymentProcessingService service = new PaymentProcessingService();

        private static ProcessPaymentRequest AddCardPayment(long shopId, long gatewayStatusId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var currency = new Currency { ShopId = shopId, Code = "USD" };
                db.AddRange(currency, new PaymentGateway { ShopId = shopId, Name = "Card", StatusId = gatewayStatusId });
                // SubmitChanges runs after each insert that a later row depends on, so the
                // generated key of the currency, order or payment is set before the next row
                // refers to it.
                db.SubmitChanges();
                var order = new Order { ShopId = shopId, CurrencyId = currency.Id, OrderStatusId = 1, DateCreated = DateTime.Now };
                db.Add(order);
                db.SubmitChanges();
                var payment = new Payment { OrderId = order.OrderId, StatusId = 1, Amount = 40 };
                db.Add(payment);
                db.SubmitChanges();
                db.Add(new CreditCardPayment { PaymentId = payment.PaymentId, CardNumber = "4111111111111111" });
                db.SubmitChanges();
                return new ProcessPaymentRequest { PaymentId = payment.PaymentId, OrderId = order.OrderId, TransactionType = "AUTH_CAPTURE" };
            }
        }

        private static string AuthorizationCode(long paymentId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                return db.CreditCardPayments.Find(paymentId).AuthorizationCode;
            }
        }

        /// <summary>
        /// Approve is static and shared by every caller. The finally block puts it back to false
        /// even when ProcessPayment throws, so a later test is not left approving.
        /// </summary>
        private bool Process(ProcessPaymentRequest request, bool approve)
        {
            CardProcessor.Approve = approve;
            try
            {
                return service.ProcessPayment(request).PaymentProcessStatus;
            }
            finally
            {
                CardProcessor.Approve = false;
            }
        }

        [Fact]
        public void StoresTheAuthorizationCodeOfAnApprovedPayment()
        {
            var request = AddCardPayment(1370, 1);
            // An approved payment must leave a non-empty authorization code on its card row.
            Assert.True(Process(request, true));
            Assert.False(string.IsNullOrEmpty(AuthorizationCode(request.PaymentId)));
        }

        [Fact]
        public void ReportsADeclinedPaymentAndOneWithoutActiveGateway()
        {
            var declined = AddCardPayment(1371, 1);
            // A declined payment reports false and stores no authorization code.
            Assert.False(Process(declined, false));
            Assert.Null(AuthorizationCode(declined.PaymentId));

            // This gateway gets status id 2 instead of 1, and the payment must fail with no code
            // stored even though the processor would approve.
            var noGateway = AddCardPayment(1372, 2);
            Assert.False(Process(noGateway, true));
            Assert.Null(AuthorizationCode(noGateway.PaymentId));
            // An unknown payment id yields false rather than a fault.
            Assert.False(Process(new ProcessPaymentRequest { PaymentId = 999999, OrderId = declined.OrderId }, true));
        }
    }
}

/*
 * Supports payment processing by reading a payment's details, the currency code of an order and
 * the active gateway for a payment, and by storing authorization codes. A payment row may have a
 * credit card detail row or a bank detail row that shares its id, and the code treats that row as
 * the payment's subtype.
 */
namespace Telravex.Acs.Logic
{
    using System.Linq;
    using Telravex.Acs.Dal;
    using Telravex.Acs.Services;
    using Telravex.PaymentGateways;
    using Dto = Telravex.Acs.Dto.OrderProcessing;

    public static class PaymentProcessingLogic
    {
        public static Dto.Payment GetPayment(long paymentId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var payment = db.Payments.Find(paymentId);
                if (payment == null)
                {
                    // An unknown payment gives null rather than an exception.
                    return null;
                }
                var card = db.CreditCardPayments.Find(paymentId);
                var bank = db.BankPayments.Find(paymentId);
                // The card row is checked first, so if both detail rows exist a card payment is
                // returned; with neither, a plain payment is returned.
                if (card != null)
                {
                    return new Dto.CreditCardPayment { Id = paymentId, Amount = payment.Amount, TransactionId = card.TransactionId, CardNumber = card.CardNumber };
                }
                if (bank != null)
                {
                    return new Dto.BankPayment { Id = paymentId, Amount = payment.Amount, TransactionId = bank.TransactionId, AccountNumber = bank.AccountNumber };
                }
                return new Dto.Payment { Id = paymentId, Amount = payment.Amount };
            }
        }

        public static string GetCurrency(long orderId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Null when the order or its currency is not found.
                return (from o in db.Orders
                        join c in db.Currencies on o.CurrencyId equals c.Id
                        where o.OrderId == orderId
                        select c.Code).FirstOrDefault();
            }
        }

        public static Gateway GetPaymentGateway(long paymentId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Goes from the payment to its order to find the shop.
                var shopId = (from p in db.Payments
                              join o in db.Orders on p.OrderId equals o.OrderId
                              where p.PaymentId == paymentId
                              select o.ShopId).FirstOrDefault();
                // When no payment or order matches, FirstOrDefault leaves shopId at 0 and the
                // gateway lookup runs for shop 0; GetActiveGateway opens its own context.
                return PaymentGatewaysLogic.GetActiveGateway(shopId);
            }
        }

        public static void UpdateAuthorizationCode(long paymentId, string authorizationCode)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var card = db.CreditCardPayments.Find(paymentId);
                var bank = db.BankPayments.Find(paymentId);
                // Sets the code on each detail row that exists, both if both do; with neither, the
                // save has nothing to write.
                if (card != null)
                {
                    card.AuthorizationCode = authorizationCode;
                }
                if (bank != null)
                {
                    bank.AuthorizationCode = authorizationCode;
                }
                db.SubmitChanges();
            }
        }
    }
}

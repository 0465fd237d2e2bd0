/*
 * Charges a card or bank payment through CardProcessor.Charge and keeps the outcome on the
 * instance.
 */
namespace Telravex.PaymentGateways
{
    using CardProcessing;
    using Telravex.Acs.Dto.OrderProcessing;

    public class Gateway
    {
        public long GatewayId { get; set; }
        public string Login { get; set; }
        public string TransactionKey { get; set; }
        public string AuthorizationCode { get; private set; }
        public string Error { get; private set; }

        public bool ProcessPayment(Payment payment, long orderId, string currency, string transactionType)
        {
            // Card payments use CardNumber and bank payments AccountNumber; any other kind gives a
            // null account, and a null payment throws at payment.Amount.
            var account = payment is CreditCardPayment card ? card.CardNumber : (payment as BankPayment)?.AccountNumber;
            var result = CardProcessor.Charge(Login, TransactionKey, transactionType, account, payment.Amount, currency, orderId.ToString());
            AuthorizationCode = result.AuthorizationCode;
            // AuthorizationCode and Error hold only the latest call's result; Error is null when
            // the charge is approved.
            Error = result.Approved ? null : result.Message;
            return result.Approved;
        }
    }
}

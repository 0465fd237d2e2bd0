/*
 * Carries one payment-processing call: payment, order and transaction type in, a single boolean
 * status out. Nothing is validated.
 */
namespace Telravex.Acs.Services.Messages.PaymentProcessing
{
    public class ProcessPaymentRequest
    {
        public long PaymentId { get; set; }
        public long OrderId { get; set; }
        public string TransactionType { get; set; }
    }

    public class ProcessPaymentResponse
    {
        public bool PaymentProcessStatus { get; set; }
    }
}

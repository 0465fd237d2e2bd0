// Stands in for the card processor behind the payment gateways (the merchant account's charge service,
// e.g. Authorize.Net), which is not to be had here. It declines every charge; only a test's own call
// may set Approve to have it approve (and resets it after).
namespace CardProcessing
{
    using System;

    public class CardProcessorResult
    {
        public bool Approved { get; set; }
        public string AuthorizationCode { get; set; }
        public string Message { get; set; }
    }

    public static class CardProcessor
    {
        public static bool Approve { get; set; }

        public static CardProcessorResult Charge(string login, string transactionKey, string transactionType, string account, decimal amount, string currency, string invoiceNumber)
        {
            return Approve
                ? new CardProcessorResult { Approved = true, AuthorizationCode = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpperInvariant(), Message = "Approved." }
                : new CardProcessorResult { Message = "Declined by the card processor stand-in." };
        }
    }
}

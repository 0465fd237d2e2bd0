/*
 * Payment types in three namespaces: a gift card with pin, balance and optional expiry, a shop's
 * payment gateway settings, and a payment base type with card and bank subtypes.
 */
namespace Telravex.Acs.Dto.Payments
{
    using System;

    public class GiftCard
    {
        public long GiftCardId { get; set; }
        public string Pin { get; set; }
        public decimal Balance { get; set; }
        /// <summary>
        /// Nullable, so a card may have no expiry date.
        /// </summary>
        public DateTime? ExpiryDate { get; set; }
    }
}

namespace Telravex.Acs.Dto.PaymentGateways
{
    using System.ComponentModel.DataAnnotations;

    public enum GatewayStatus
    {
        /// <summary>
        /// Numbering starts at 1, so a default GatewayStatus of 0 matches neither member.
        /// </summary>
        Active = 1,
        Inactive = 2
    }

    public class PaymentGateway
    {
        [Range(1, long.MaxValue)] public long Id { get; set; }
        [Range(1, long.MaxValue)] public long ShopId { get; set; }
        [Required] public string Name { get; set; }
        public GatewayStatus Status { get; set; }
        public string Login { get; set; }
        public string TransactionKey { get; set; }
    }
}

namespace Telravex.Acs.Dto.OrderProcessing
{
    using System.Runtime.Serialization;

    /// <summary>
    /// KnownType lets DataContractSerializer send or receive either subtype wherever a Payment is
    /// declared.
    /// </summary>
    [KnownType(typeof(CreditCardPayment))]
    [KnownType(typeof(BankPayment))]
    public class Payment
    {
        public long Id { get; set; }
        public string TransactionId { get; set; }
        public decimal Amount { get; set; }
    }

    public class CreditCardPayment : Payment
    {
        public string CardNumber { get; set; }
    }

    public class BankPayment : Payment
    {
        public string AccountNumber { get; set; }
    }
}

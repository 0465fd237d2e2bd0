namespace Telravex.Acs.Dal
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using Microsoft.EntityFrameworkCore;

    public class Payment
    {
        public long PaymentId { get; set; }
        public long OrderId { get; set; }
        public long StatusId { get; set; }
        public long? GatewayId { get; set; }
        public decimal Amount { get; set; }
        public string Comments { get; set; }
        public GenericPayment GenericPayment { get; set; }
    }

    public class CreditCardPayment
    {
        [Key] public long PaymentId { get; set; }
        public string CardHolderName { get; set; }
        public string CardNumber { get; set; }
        public string CardType { get; set; }
        public int ExpiryMonth { get; set; }
        public int ExpiryYear { get; set; }
        public string AuthorizationCode { get; set; }
        public string TransactionId { get; set; }
    }

    public class BankPayment
    {
        [Key] public long PaymentId { get; set; }
        public string BankName { get; set; }
        public string AccountName { get; set; }
        public string AccountNumber { get; set; }
        public string RoutingNumber { get; set; }
        public string AuthorizationCode { get; set; }
        public string TransactionId { get; set; }
    }

    public class GenericPayment
    {
        [Key] public long PaymentId { get; set; }
        public DateTime? OrderDate { get; set; }
    }

    public class PaymentGateway
    {
        public long PaymentGatewayId { get; set; }
        public long ShopId { get; set; }
        public string Name { get; set; }
        public long StatusId { get; set; }
    }

    public partial class TelravexCommerceServerDataContext
    {
        public DbSet<Payment> Payments { get; set; }
        public DbSet<CreditCardPayment> CreditCardPayments { get; set; }
        public DbSet<BankPayment> BankPayments { get; set; }
        public DbSet<GenericPayment> GenericPayments { get; set; }
        public DbSet<PaymentGateway> PaymentGateways { get; set; }
    }
}

/*
 * Payment entities, their method-specific detail rows, gateways and gift cards, plus the payment
 * and gateway operations on the shared context. Payment has a one-to-one GenericPayment that
 * OnModelCreating configures, and WithNavigations in the orders file loads it through Include. The
 * read methods return queries that have not been run yet. Create and update save at once through
 * SubmitChanges, while delete runs directly in the database.
 */
namespace Telravex.Acs.Dal
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.Linq;
    using Microsoft.EntityFrameworkCore;

    public class Payment
    {
        public long PaymentId { get; set; }
        public long OrderId { get; set; }
        public long StatusId { get; set; }
        public long? GatewayId { get; set; }
        public decimal Amount { get; set; }
        public string Comments { get; set; }
        /// <summary>
        /// One-to-one navigation keyed by GenericPayment.PaymentId. It is null unless the query
        /// includes it, as WithNavigations does.
        /// </summary>
        public GenericPayment GenericPayment { get; set; }
    }

    public class CreditCardPayment
    {
        /// <summary>
        /// [Key] is needed because this name fits neither the Id nor the CreditCardPaymentId key
        /// convention of EF Core.
        /// </summary>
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
        /// <summary>
        /// Keyed the same way as CreditCardPayment, for the same reason.
        /// </summary>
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
        /// <summary>
        /// Both the primary key and the foreign key to Payment, so a Payment can have at most one
        /// GenericPayment row.
        /// </summary>
        [Key] public long PaymentId { get; set; }
        public DateTime? OrderDate { get; set; }
    }

    public class PaymentGateway
    {
        public long PaymentGatewayId { get; set; }
        public long ShopId { get; set; }
        public string Name { get; set; }
        public long StatusId { get; set; }
        public string Login { get; set; }
        public string TransactionKey { get; set; }
    }

    public class GiftCard
    {
        public long GiftCardId { get; set; }
        public long ShopId { get; set; }
        public long CurrencyId { get; set; }
        public string Pin { get; set; }
        public decimal Balance { get; set; }
        public DateTime? ExpiryDate { get; set; }
    }

    public partial class TelravexCommerceServerDataContext
    {
        public DbSet<Payment> Payments { get; set; }
        public DbSet<CreditCardPayment> CreditCardPayments { get; set; }
        public DbSet<BankPayment> BankPayments { get; set; }
        public DbSet<GenericPayment> GenericPayments { get; set; }
        public DbSet<PaymentGateway> PaymentGateways { get; set; }
        public DbSet<GiftCard> GiftCards { get; set; }

        /// <summary>
        /// Exact string match on the name; the seeded names are Active and Inactive.
        /// </summary>
        public IQueryable<GatewayStatus> GatewayStatusReadByName(string name)
        {
            return GatewayStatus.Where(s => s.Name == name);
        }

        public void PaymentGatewayCreate(PaymentGateway paymentGateway)
        {
            // Saves immediately, so once this returns, the generated PaymentGatewayId is set on
            // the object that was passed in.
            PaymentGateways.Add(paymentGateway);
            SubmitChanges();
        }

        public void PaymentGatewayUpdate(PaymentGateway paymentGateway)
        {
            // Update marks every property as modified, so the whole row is overwritten from the
            // object passed in, including fields the caller left at their defaults.
            PaymentGateways.Update(paymentGateway);
            SubmitChanges();
        }

        public void PaymentGatewayDelete(long id)
        {
            // ExecuteDelete issues the DELETE at once without loading or tracking the row, so
            // SubmitChanges is not needed and an unknown id simply deletes nothing.
            PaymentGateways.Where(g => g.PaymentGatewayId == id).ExecuteDelete();
        }

        public IQueryable<PaymentGateway> PaymentGatewayReadById(long id)
        {
            return PaymentGateways.Where(g => g.PaymentGatewayId == id);
        }

        public IQueryable<PaymentGateway> PaymentGatewayReadByName(string name, long shopId)
        {
            // Names are matched within one shop; nothing here makes them unique, so this can yield
            // several rows.
            return PaymentGateways.Where(g => g.Name == name && g.ShopId == shopId);
        }

        public IQueryable<Payment> PaymentReadById(long id)
        {
            return Payments.Where(p => p.PaymentId == id);
        }

        public IQueryable<CreditCardPayment> CreditCardPaymentReadById(long id)
        {
            return CreditCardPayments.Where(p => p.PaymentId == id);
        }

        public IQueryable<BankPayment> BankPaymentReadByPaymentId(long id)
        {
            return BankPayments.Where(p => p.PaymentId == id);
        }
    }
}

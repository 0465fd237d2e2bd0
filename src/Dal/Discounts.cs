/*
 * Entity types for discounts and their per-currency amounts, registered as sets on the shared data
 * context. A discount can be narrowed to a customer, manufacturer, department or customer group
 * through nullable ids, and can carry a date window and a code; no code in this file evaluates any
 * of these conditions.
 */
namespace Telravex.Acs.Dal
{
    using System;
    using Microsoft.EntityFrameworkCore;

    public class Discount
    {
        public long DiscountId { get; set; }
        public long ShopId { get; set; }
        /// <summary>
        /// Nullable, so a discount row can carry no customer; the three ids below follow the same
        /// rule.
        /// </summary>
        public long? CustomerId { get; set; }
        public long? ManufacturerId { get; set; }
        public long? DepartmentId { get; set; }
        public long? CustomerGroupId { get; set; }
        public string Name { get; set; }
        public decimal Amount { get; set; }
        public bool IsPercentage { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public bool IsActive { get; set; }
        public bool IsPurchaseDiscount { get; set; }
        public string Code { get; set; }
    }

    public class DiscountPrice
    {
        public long DiscountPriceId { get; set; }
        public long DiscountId { get; set; }
        public long CurrencyId { get; set; }
        public decimal Amount { get; set; }
    }

    public partial class TelravexCommerceServerDataContext
    {
        public DbSet<Discount> Discounts { get; set; }
        public DbSet<DiscountPrice> DiscountPrices { get; set; }
    }
}

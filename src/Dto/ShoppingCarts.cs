/*
 * Cart snapshot: owner, affiliate and currency, its line items, and the subtotal, discount and
 * total amounts.
 */
namespace Telravex.Acs.Dto.ShoppingCarts
{
    using System.Collections.Generic;

    public class ShoppingCartInfo
    {
        public long ShoppingCartId { get; set; }
        public long ShopId { get; set; }
        public long? CustomerId { get; set; }
        public long? AffiliateId { get; set; }
        public string CurrencyCode { get; set; }
        public List<LineItem> LineItems { get; set; }
        /// <summary>
        /// Amounts are carried as given; nothing here computes them from the lines.
        /// </summary>
        public decimal SubTotal { get; set; }
        public long? DiscountId { get; set; }
        public decimal DiscountTotal { get; set; }
        public decimal Total { get; set; }
    }

    public class LineItem
    {
        public long LineItemId { get; set; }
        /// <summary>
        /// Nullable link to another line item, which lets a line sit under a parent line.
        /// </summary>
        public long? ParentLineItemId { get; set; }
        public long ProductId { get; set; }
        /// <summary>
        /// Variation and recurring profile are optional per line.
        /// </summary>
        public long? ProductVariationId { get; set; }
        public long? RecurringProfileId { get; set; }
        public string Name { get; set; }
        public int Quantity { get; set; }
        public decimal UnitPrice { get; set; }
        public decimal Total { get; set; }
    }
}

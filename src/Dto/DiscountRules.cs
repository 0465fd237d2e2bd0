/*
 * Discount rule shape: a named, possibly automatic rule, its discount as a percentage plus
 * per-currency prices, and the products and quantities it lists.
 */
namespace Telravex.Acs.Dto.DiscountRules
{
    using System.Collections.Generic;

    public class DiscountRule
    {
        public long Id { get; set; }
        public long ShopId { get; set; }
        public bool IsActive { get; set; }
        public bool IsAutoBenefit { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Holds data-layer entities directly, as Discount.Prices does, instead of types from this
        /// namespace.
        /// </summary>
        public List<Dal.DiscountRuleTranslation> Names { get; set; }
        public Discount Discount { get; set; }
        public List<DiscountRuleItem> DiscountRuleItems { get; set; }
    }

    public class Discount
    {
        public decimal Percentage { get; set; }
        public List<Dal.DiscountPrice> Prices { get; set; }
    }

    public class DiscountRuleItem
    {
        public long ProductId { get; set; }
        public int Quantity { get; set; }
        public string ProductName { get; set; }
    }
}

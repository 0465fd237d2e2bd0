/*
 * Entity types for discount rules, their per-language names and the products each rule lists, all
 * registered as sets on the shared data context. The rows link only through plain id fields such
 * as DiscountRuleId and DiscountId, not navigation properties, so any join between them must be
 * written out in a query.
 */
namespace Telravex.Acs.Dal
{
    using Microsoft.EntityFrameworkCore;

    public class DiscountRule
    {
        public long DiscountRuleId { get; set; }
        public long ShopId { get; set; }
        public long DiscountId { get; set; }
        public bool IsAutoBenefit { get; set; }
        public bool IsActive { get; set; }
    }

    public class DiscountRuleTranslation
    {
        public long DiscountRuleTranslationId { get; set; }
        public long DiscountRuleId { get; set; }
        public string LanguageLocalization { get; set; }
        public string Name { get; set; }
    }

    public class DiscountRuleItem
    {
        public long DiscountRuleItemId { get; set; }
        public long DiscountRuleId { get; set; }
        public long ProductId { get; set; }
        public int Quantity { get; set; }
    }

    public partial class TelravexCommerceServerDataContext
    {
        /// <summary>
        /// These sets are declared on the partial context, so they use its SQLite connection and
        /// are saved through SubmitChanges.
        /// </summary>
        public DbSet<DiscountRule> DiscountRules { get; set; }
        public DbSet<DiscountRuleTranslation> DiscountRuleTranslations { get; set; }
        public DbSet<DiscountRuleItem> DiscountRuleItems { get; set; }
    }
}

/*
 * Maps affiliates and their per-product, per-currency prices as EF Core entities and adds both
 * sets to the shared partial data context.
 */
namespace Telravex.Acs.Dal
{
    using Microsoft.EntityFrameworkCore;

    public class Affiliate
    {
        public long AffiliateId { get; set; }
        public long ShopId { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public bool IsActive { get; set; }
    }

    /// <summary>
    /// Refers to an affiliate, a product and a currency by plain id values and holds the decimal
    /// price for that combination.
    /// </summary>
    public class AffiliatePrice
    {
        public long AffiliatePriceId { get; set; }
        public long AffiliateId { get; set; }
        public long ProductId { get; set; }
        public long CurrencyId { get; set; }
        public decimal Price { get; set; }
    }

    public partial class TelravexCommerceServerDataContext
    {
        public DbSet<Affiliate> Affiliates { get; set; }
        public DbSet<AffiliatePrice> AffiliatePrices { get; set; }
    }
}

/*
 * Named price tiers per shop and per-product prices for each tier and currency, registered on the
 * shared data context; ProductTierPrice ties product, currency and tier together through ids.
 */
namespace Telravex.Acs.Dal
{
    using Microsoft.EntityFrameworkCore;

    public class PriceTier
    {
        public long PriceTierId { get; set; }
        public long ShopId { get; set; }
        public string Name { get; set; }
    }

    public class ProductTierPrice
    {
        public long ProductTierPriceId { get; set; }
        public long ProductId { get; set; }
        public long CurrencyId { get; set; }
        public long PriceTierId { get; set; }
        public decimal Price { get; set; }
    }

    public partial class TelravexCommerceServerDataContext
    {
        public DbSet<PriceTier> PriceTiers { get; set; }
        public DbSet<ProductTierPrice> ProductTierPrices { get; set; }
    }
}

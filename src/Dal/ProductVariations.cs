/*
 * Variations of a product, their per-language names and their per-currency prices, registered on
 * the shared data context. Translations and prices link to a variation through ProductVariationId,
 * and SelectedItem and GiftRegistryItem refer to variations through nullable ProductVariationId
 * fields.
 */
namespace Telravex.Acs.Dal
{
    using Microsoft.EntityFrameworkCore;

    public class ProductVariation
    {
        public long ProductVariationId { get; set; }
        /// <summary>
        /// Stored alongside ProductId; nothing here checks that it matches the product's own shop.
        /// </summary>
        public long ShopId { get; set; }
        public long ProductId { get; set; }
        public string TypeName { get; set; }
        public string Sku { get; set; }
    }

    public class ProductVariationTranslation
    {
        public long ProductVariationTranslationId { get; set; }
        public long ProductVariationId { get; set; }
        public string LanguageLocalization { get; set; }
        public string Name { get; set; }
    }

    public class ProductVariationPrice
    {
        public long ProductVariationPriceId { get; set; }
        public long ProductVariationId { get; set; }
        public long CurrencyId { get; set; }
        public decimal Price { get; set; }
    }

    public partial class TelravexCommerceServerDataContext
    {
        public DbSet<ProductVariation> ProductVariations { get; set; }
        public DbSet<ProductVariationTranslation> ProductVariationTranslations { get; set; }
        public DbSet<ProductVariationPrice> ProductVariationPrices { get; set; }
    }
}

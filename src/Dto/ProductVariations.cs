/*
 * Product variation with sku, name, per-locale translations and per-currency prices; its price
 * type sits in a second namespace that is imported at the top.
 */
namespace Telravex.Acs.Dto.ProductVariations
{
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using Telravex.Acs.Dto.ProductVariationPrices;

    public class ProductVariation
    {
        public long Id { get; set; }
        [Range(1, long.MaxValue)] public long ShopId { get; set; }
        /// <summary>
        /// Shop and product ids must both be 1 or more, and TypeName must be non-empty.
        /// </summary>
        [Range(1, long.MaxValue)] public long ProductId { get; set; }
        [Required] public string TypeName { get; set; }
        public string Sku { get; set; }
        public string Name { get; set; }
        public List<ProductVariationTranslation> Translations { get; set; }
        public List<ProductVariationPrice> Prices { get; set; }
    }

    public class ProductVariationTranslation
    {
        /// <summary>
        /// One translated name for one locale string.
        /// </summary>
        public string LanguageLocalization { get; set; }
        public string Name { get; set; }
    }
}

namespace Telravex.Acs.Dto.ProductVariationPrices
{
    public class ProductVariationPrice
    {
        public string CurrencyCode { get; set; }
        public decimal Price { get; set; }
    }
}

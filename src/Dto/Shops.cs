/*
 * Shop shapes: a shop with per-locale translations, a sitemap entry with an access flag, and a
 * shop's secret question.
 */
namespace Telravex.Acs.Dto.Shops
{
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;

    public class Shop
    {
        public long Id { get; set; }
        /// <summary>
        /// Name is the only validated field on a shop.
        /// </summary>
        [Required] public string Name { get; set; }
        public string Url { get; set; }
        public long? DefaultLocaleId { get; set; }
        public string LocalizedName { get; set; }
        public string Description { get; set; }
        public List<ShopTranslation> Translations { get; set; }
    }

    public class ShopTranslation
    {
        /// <summary>
        /// Keyed by a numeric locale id, unlike the string LanguageLocalization keys used by
        /// product translations.
        /// </summary>
        public long LocaleId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
    }

    public class SitemapRole
    {
        public long SitemapId { get; set; }
        public string Name { get; set; }
        public string Url { get; set; }
        public bool HasAccess { get; set; }
    }

    public class SecretQuestion
    {
        public long Id { get; set; }
        /// <summary>
        /// ShopId must be 1 or more, and Question must be non-empty.
        /// </summary>
        [Range(1, long.MaxValue)] public long ShopId { get; set; }
        [Required] public string Question { get; set; }
    }
}

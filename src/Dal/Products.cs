/*
 * The product entity and the rows that hang off it: translations, prices, departments, images,
 * inventory, downloads, related products and grouped products, all keyed by ProductId. These are
 * registered on the shared data context. ProductReadPredictiveSearch joins active products of a
 * shop with their translations in one locale, so that typed prefixes return matching names.
 */
namespace Telravex.Acs.Dal
{
    using System;
    using System.Linq;
    using Microsoft.EntityFrameworkCore;

    public class Product
    {
        public long ProductId { get; set; }
        public long ShopId { get; set; }
        public string Sku { get; set; }
        public string ModelNumber { get; set; }
        public long? ManufacturerId { get; set; }
        public long? ProductTypeId { get; set; }
        public bool IsActive { get; set; }
        public bool IsFeatured { get; set; }
        public bool IsCallForPricing { get; set; }
        public DateTime DateCreated { get; set; }
    }

    public class ProductTranslation
    {
        public long ProductTranslationId { get; set; }
        public long ProductId { get; set; }
        public string LanguageLocalization { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
    }

    public class ProductPrice
    {
        public long ProductPriceId { get; set; }
        public long ProductId { get; set; }
        public long CurrencyId { get; set; }
        public decimal Price { get; set; }
        /// <summary>
        /// Nullable; null means no sale price is stored for this product and currency.
        /// </summary>
        public decimal? SalePrice { get; set; }
    }

    public class ProductDepartment
    {
        public long ProductDepartmentId { get; set; }
        public long ProductId { get; set; }
        public long DepartmentId { get; set; }
        public bool IsFeatured { get; set; }
    }

    public class ProductImage
    {
        public long ProductImageId { get; set; }
        public long ProductId { get; set; }
        public string Url { get; set; }
        public string AltText { get; set; }
        /// <summary>
        /// Position of the image among a product's images, as set by whoever writes the rows.
        /// </summary>
        public int SortOrder { get; set; }
    }

    public class ProductInventory
    {
        public long ProductInventoryId { get; set; }
        public long ProductId { get; set; }
        public string Location { get; set; }
        /// <summary>
        /// Stock is stored per location, so a product's total is the sum over its rows.
        /// </summary>
        public int Quantity { get; set; }
    }

    public class ProductDigitalDownload
    {
        public long ProductDigitalDownloadId { get; set; }
        public long ProductId { get; set; }
        public string Name { get; set; }
        public string Url { get; set; }
        /// <summary>
        /// Null stores no download limit; DaysAvailable below follows the same pattern.
        /// </summary>
        public int? MaxDownloads { get; set; }
        public int? DaysAvailable { get; set; }
    }

    public class ProductRelation
    {
        public long ProductRelationId { get; set; }
        public long ProductId { get; set; }
        /// <summary>
        /// A directed link: a row from one product to another does not imply the reverse row.
        /// </summary>
        public long RelatedProductId { get; set; }
    }

    public class ProductGroup
    {
        public long ProductGroupId { get; set; }
        public long ProductId { get; set; }
        /// <summary>
        /// Parent and child link for grouped products, in one direction only, like ProductRelation.
        /// </summary>
        public long ChildProductId { get; set; }
    }

    /// <summary>
    /// A projection type, not an entity; only the select in ProductReadPredictiveSearch fills it.
    /// </summary>
    public class ProductReadPredictiveSearchResult
    {
        public long ProductId { get; set; }
        public string Name { get; set; }
    }

    public partial class TelravexCommerceServerDataContext
    {
        public DbSet<Product> Products { get; set; }
        public DbSet<ProductTranslation> ProductTranslations { get; set; }
        public DbSet<ProductPrice> ProductPrices { get; set; }
        public DbSet<ProductDepartment> ProductDepartments { get; set; }
        public DbSet<ProductImage> ProductImages { get; set; }
        public DbSet<ProductInventory> ProductInventories { get; set; }
        public DbSet<ProductDigitalDownload> ProductDigitalDownloads { get; set; }
        public DbSet<ProductRelation> ProductRelations { get; set; }
        public DbSet<ProductGroup> ProductGroups { get; set; }

        /// <summary>
        /// Returns a query that has not been run yet. It matches active products of the shop whose
        /// name in the given locale starts with searchTerm, sorted by that name. SQLite's default
        /// LIKE ignores the case of ASCII letters, so lam matches Lamp. Products with no
        /// translation in that locale are left out.
        /// </summary>
        public IQueryable<ProductReadPredictiveSearchResult> ProductReadPredictiveSearch(string searchTerm, string languageLocalization, long shopId, long? customerId)
        {
            // The two from clauses form a join, so a product with several matching translations in
            // the locale appears once for each of them.
            return from p in Products
                   where p.ShopId == shopId && p.IsActive
                   from t in ProductTranslations
                   where t.ProductId == p.ProductId && t.LanguageLocalization == languageLocalization && EF.Functions.Like(t.Name, searchTerm + "%")
                   orderby t.Name
                   select new ProductReadPredictiveSearchResult { ProductId = p.ProductId, Name = t.Name };
        }
    }
}

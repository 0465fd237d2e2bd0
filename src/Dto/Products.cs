/*
 * Product catalog shape: base fields with a default name, description and prices, plus per-locale
 * translations, per-currency prices and department links.
 */
namespace Telravex.Acs.Dto.Products
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;

    public class Product
    {
        public long Id { get; set; }
        /// <summary>
        /// ShopId must be 1 or more; no other property has a validation attribute.
        /// </summary>
        [Range(1, long.MaxValue)] public long ShopId { get; set; }
        public string Sku { get; set; }
        public string ModelNumber { get; set; }
        public long? ManufacturerId { get; set; }
        public long? ProductTypeId { get; set; }
        public bool IsActive { get; set; }
        /// <summary>
        /// Product-wide flag, separate from the per-department IsFeatured on ProductDepartment.
        /// </summary>
        public bool IsFeatured { get; set; }
        public bool IsCallForPricing { get; set; }
        public DateTime DateCreated { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Both prices are nullable here, while ProductPrice.Price is a non-null decimal and only
        /// its SalePrice is nullable.
        /// </summary>
        public decimal? Price { get; set; }
        public decimal? SalePrice { get; set; }
        public List<ProductTranslation> Translations { get; set; }
        public List<ProductPrice> Prices { get; set; }
        public List<ProductDepartment> Departments { get; set; }
    }

    public class ProductTranslation
    {
        public string LanguageLocalization { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
    }

    public class ProductPrice
    {
        public string CurrencyCode { get; set; }
        public decimal Price { get; set; }
        public decimal? SalePrice { get; set; }
    }

    public class ProductDepartment
    {
        public long DepartmentId { get; set; }
        public bool IsFeatured { get; set; }
    }
}

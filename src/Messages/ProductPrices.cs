/*
 * Per-currency product pricing messages for add, update, read and tiered-price lookup, each keyed
 * by ProductId and CurrencyCode. The data shapes ProductPrice and TieredPrice live in the
 * Serialisable namespace below. Add and Update carry identical fields.
 */
namespace Telravex.Acs.Services.Messages.ProductPrices
{
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using Telravex.Acs.Services.Messages.ProductPrices.Serialisable;

    public class AddProductPriceRequest
    {
        [Range(1, long.MaxValue)] public long ProductId { get; set; }
        [Required] public string CurrencyCode { get; set; }
        /// <summary>
        /// Price and SalePrice have no range check, so 0 or negative amounts pass validation.
        /// SalePrice may be null, and TieredPrices is not [Required], so it may be null too.
        /// </summary>
        public decimal Price { get; set; }
        public decimal? SalePrice { get; set; }
        public List<TieredPrice> TieredPrices { get; set; }
    }

    public class UpdateProductPriceRequest
    {
        [Range(1, long.MaxValue)] public long ProductId { get; set; }
        [Required] public string CurrencyCode { get; set; }
        public decimal Price { get; set; }
        public decimal? SalePrice { get; set; }
        public List<TieredPrice> TieredPrices { get; set; }
    }

    public class ReadProductPriceRequest
    {
        [Range(1, long.MaxValue)] public long ProductId { get; set; }
        [Required] public string CurrencyCode { get; set; }
    }

    public class GetTieredProductPricesRequest
    {
        [Range(1, long.MaxValue)] public long ProductId { get; set; }
        [Required] public string CurrencyCode { get; set; }
    }

    public class AddProductPriceResponse
    {
    }

    public class UpdateProductPriceResponse
    {
    }

    public class ReadProductPriceResponse
    {
        public ProductPrice ProductPrice { get; set; }
    }

    public class GetTieredProductPricesResponse
    {
        public List<TieredPrice> TieredPrices { get; set; }
    }

    public class ProductPricesFault
    {
        /// <summary>
        /// Detail defaults to CurrencyCodeAlreadyExist, the first member and value 0.
        /// </summary>
        public FaultDetail Detail { get; set; }

        public enum FaultDetail { CurrencyCodeAlreadyExist, CurrencyNotFound, NoForiegnKey, ProductNotFound, ProductPriceAlreadyExists }
    }
}

namespace Telravex.Acs.Services.Messages.ProductPrices.Serialisable
{
    public class ProductPrice
    {
        public long ProductId { get; set; }
        public string CurrencyCode { get; set; }
        public decimal Price { get; set; }
        public decimal? SalePrice { get; set; }
    }

    /// <summary>
    /// Holds one price for one tier, named by PriceTierId with its Name alongside. It has no
    /// product or currency of its own; those come from the request or reply that holds the list.
    /// </summary>
    public class TieredPrice
    {
        public long PriceTierId { get; set; }
        public string Name { get; set; }
        public decimal Price { get; set; }
    }
}

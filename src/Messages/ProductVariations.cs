/*
 * Request and reply shapes for product variations. Create returns the new ProductVariationId,
 * update and delete return nothing, two fetch requests return a ProductVariation, and a lookup by
 * variation type name returns only an id.
 */
namespace Telravex.Acs.Services.Messages.ProductVariations
{
    using System.ComponentModel.DataAnnotations;
    using Telravex.Acs.Dto.ProductVariations;

    public class ProductVariationsFault
    {
        /// <summary>
        /// Detail defaults to CurrencyNotFound, value 0.
        /// </summary>
        public FaultDetail Detail { get; set; }

        public enum FaultDetail { CurrencyNotFound, LookupFailure, ProductVariationAlreadyExists, ProductVariationNotFound, ProductVariationsAlreadyExist, ProductVariationsNotFound }
    }

    public class CreateProductVariationRequest
    {
        [Required] public ProductVariation ProductVariation { get; set; }
    }

    public class CreateProductVariationResponse
    {
        public long ProductVariationId { get; set; }
    }

    public class UpdateProductVariationRequest
    {
        [Required] public ProductVariation ProductVariation { get; set; }
    }

    public class UpdateProductVariationResponse
    {
    }

    public class DeleteProductVariationRequest
    {
        [Range(1, long.MaxValue)] public long ProductVariationId { get; set; }
    }

    public class DeleteProductVariationResponse
    {
    }

    /// <summary>
    /// Both ids must be at least 1 when validated. LanguageLocalization has no attribute, so it may
    /// be null.
    /// </summary>
    public class GetProductVariationRequest
    {
        [Range(1, long.MaxValue)] public long ProductVariationId { get; set; }
        [Range(1, long.MaxValue)] public long ShopId { get; set; }
        public string LanguageLocalization { get; set; }
    }

    public class GetProductVariationResponse
    {
        public ProductVariation ProductVariation { get; set; }
    }

    /// <summary>
    /// Unlike GetProductVariationRequest, this request is addressed by ProductId, VariationId and
    /// ShopId, all three range-checked.
    /// </summary>
    public class NewGetProductVariationsRequest
    {
        [Range(1, long.MaxValue)] public long ProductId { get; set; }
        [Range(1, long.MaxValue)] public long VariationId { get; set; }
        [Range(1, long.MaxValue)] public long ShopId { get; set; }
        public string LanguageLocalization { get; set; }
    }

    public class NewGetProductVariationResponse
    {
        public ProductVariation ProductVariation { get; set; }
    }

    /// <summary>
    /// VariationTypeName is [Required], so null, empty or whitespace-only names fail validation.
    /// </summary>
    public class GetProductVariationByTypeNameRequest
    {
        [Required] public string VariationTypeName { get; set; }
        [Range(1, long.MaxValue)] public long ProductId { get; set; }
    }

    public class GetProductVariationByTypeNameResponse
    {
        /// <summary>
        /// This is a long, so it reads 0 when never assigned.
        /// </summary>
        public long ProductVariationId { get; set; }
    }
}

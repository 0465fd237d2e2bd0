/*
 * Request and reply shapes for products: listing, searching and filtering catalogue pages;
 * creating, updating and deleting products; and managing relations, groups, images, inventories
 * and digital downloads. Listing requests form an inheritance chain. PagedProductsRequest supplies
 * shop, language, currency and paging, OrderedProductsRequest adds ProductOrdering, and
 * CustomerProductsRequest adds an optional CustomerId, so each filter request declares only its
 * extra fields. Attributes on base properties are inherited, so every request in the chain needs
 * ShopId of at least 1 when validated.
 */
namespace Telravex.Acs.Services.Messages.Products
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using Telravex.Acs.Dal;
    using Telravex.Acs.Dto;
    using Product = Telravex.Acs.Dto.Products.Product;

    public class ProductsFault
    {
        /// <summary>
        /// Detail defaults to CurrencyDoesNotExist, value 0.
        /// </summary>
        public FaultDetail Detail { get; set; }

        public enum FaultDetail { CurrencyDoesNotExist, CurrencyNotFound, InvalidLanguage, LanguageNotFound, NotFound, ProductNotFound, ShopNotFound }
    }

    public class PagedProductsRequest
    {
        [Range(1, long.MaxValue)] public long ShopId { get; set; }
        public string LanguageLocalization { get; set; }
        public string Currency { get; set; }
        /// <summary>
        /// PageNumber and RowsPerPage are unchecked ints, so both are 0 when omitted.
        /// </summary>
        public int PageNumber { get; set; }
        public int RowsPerPage { get; set; }
    }

    public class OrderedProductsRequest : PagedProductsRequest
    {
        public ProductOrdering ProductOrdering { get; set; }
    }

    public class CustomerProductsRequest : OrderedProductsRequest
    {
        /// <summary>
        /// Nullable, so a request can name no customer.
        /// </summary>
        public long? CustomerId { get; set; }
    }

    public class ProductsResponse
    {
        public List<Product> Products { get; set; }
        /// <summary>
        /// TotalCount sits beside the page of Products. If it counts all matches, 45 products at
        /// RowsPerPage 20 span 3 pages.
        /// </summary>
        public int TotalCount { get; set; }
    }

    public class CreateProductRequest
    {
        [Required] public Product Product { get; set; }
    }

    /// <summary>
    /// Adds an explicit ProductId, range-checked, on top of the inherited required Product.
    /// </summary>
    public class CreateProductWithIdRequest : CreateProductRequest
    {
        [Range(1, long.MaxValue)] public long ProductId { get; set; }
    }

    public class CreateProductResponse
    {
        public long ProductId { get; set; }
    }

    public class UpdateProductRequest
    {
        [Required] public Product Product { get; set; }
    }

    public class UpdateProductResponse
    {
    }

    public class DeleteProductRequest
    {
        [Range(1, long.MaxValue)] public long ProductId { get; set; }
    }

    public class DeleteProductResponse
    {
    }

    /// <summary>
    /// RelatedProductIds is [Required], which rejects null but accepts an empty list.
    /// </summary>
    public class SetRelatedProductsRequest
    {
        [Range(1, long.MaxValue)] public long ProductId { get; set; }
        [Required] public List<long> RelatedProductIds { get; set; }
    }

    public class SetRelatedProductsResponse
    {
    }

    /// <summary>
    /// A relation is named by its two ends, ProductIdA and ProductIdB, each at least 1.
    /// </summary>
    public class RemoveProductRelationRequest
    {
        [Range(1, long.MaxValue)] public long ProductIdA { get; set; }
        [Range(1, long.MaxValue)] public long ProductIdB { get; set; }
    }

    public class RemoveProductRelationResponse
    {
    }

    /// <summary>
    /// Follows the related-products pattern: a parent ProductId and a required, possibly empty,
    /// ChildProductIds list. The removal request names one parent and one child.
    /// </summary>
    public class SetProductGroupRequest
    {
        [Range(1, long.MaxValue)] public long ProductId { get; set; }
        [Required] public List<long> ChildProductIds { get; set; }
    }

    public class SetProductGroupResponse
    {
    }

    public class RemoveProductFromGroupRequest
    {
        [Range(1, long.MaxValue)] public long ProductId { get; set; }
        [Range(1, long.MaxValue)] public long ChildProductId { get; set; }
    }

    public class RemoveProductFromGroupResponse
    {
    }

    /// <summary>
    /// A standalone single-product request outside the listing chain, so it declares its own
    /// ShopId, language, currency and optional CustomerId.
    /// </summary>
    public class GetProductRequest
    {
        [Range(1, long.MaxValue)] public long ProductId { get; set; }
        [Range(1, long.MaxValue)] public long ShopId { get; set; }
        public string LanguageLocalization { get; set; }
        public string Currency { get; set; }
        public long? CustomerId { get; set; }
    }

    public class GetProductResponse
    {
        public Product Product { get; set; }
    }

    /// <summary>
    /// Adds no fields; only the distinct type separates it from GetProductRequest. Its reply also
    /// returns images, inventories and digital downloads.
    /// </summary>
    public class GetProductWithDetailsRequest : GetProductRequest
    {
    }

    public class GetProductWithDetailsResponse
    {
        public Product Product { get; set; }
        public List<ProductImage> Images { get; set; }
        public List<ProductInventory> Inventories { get; set; }
        public List<ProductDigitalDownload> DigitalDownloads { get; set; }
    }

    public class GetProductsRequest : OrderedProductsRequest
    {
    }

    /// <summary>
    /// Inherits paging, ordering and CustomerId, and adds a required ProductIds list that may be
    /// empty.
    /// </summary>
    public class GetActiveProductsByIdsRequest : CustomerProductsRequest
    {
        [Required] public List<long> ProductIds { get; set; }
    }

    /// <summary>
    /// Outside the listing chain: it has no paging or ordering, and its language field is named
    /// Locale rather than LanguageLocalization.
    /// </summary>
    public class GetProductsComparisonRequest
    {
        [Required] public List<long> ProductIds { get; set; }
        [Range(1, long.MaxValue)] public long ShopId { get; set; }
        public string Locale { get; set; }
        public string Currency { get; set; }
        public long? CustomerId { get; set; }
    }

    public class GetProductsComparisonResponse
    {
        public List<Product> ComparisonResults { get; set; }
    }

    public class GetProductsByDepartmentRequest : CustomerProductsRequest
    {
        [Range(1, long.MaxValue)] public long DepartmentId { get; set; }
    }

    /// <summary>
    /// This request and the featured one add nothing to GetProductsByDepartmentRequest.
    /// DepartmentId stays required at 1 or more, and only the type tells them apart.
    /// </summary>
    public class GetProductsByDepartmentAllRequest : GetProductsByDepartmentRequest
    {
    }

    public class GetProductsDepartmentFeaturedRequest : GetProductsByDepartmentRequest
    {
    }

    /// <summary>
    /// Unlike SearchProductsByManufacturerRequest, ManufacturerId has no range check here, so 0
    /// passes validation. ModelNumber is an optional string.
    /// </summary>
    public class GetProductsByManufacturerRequest : CustomerProductsRequest
    {
        public long ManufacturerId { get; set; }
        public string ModelNumber { get; set; }
    }

    public class GetProductsHomeFeaturedRequest : CustomerProductsRequest
    {
    }

    public class GetProductsNewRequest : CustomerProductsRequest
    {
    }

    public class GetProductsOnSaleRequest : CustomerProductsRequest
    {
    }

    /// <summary>
    /// Derives from OrderedProductsRequest, not CustomerProductsRequest, so it carries no
    /// CustomerId.
    /// </summary>
    public class GetProductsTopSellingRequest : OrderedProductsRequest
    {
    }

    /// <summary>
    /// Derives straight from PagedProductsRequest and declares its own Ordering, so it has no
    /// ProductOrdering or CustomerId. DateStart and DateEnd are non-nullable and hold
    /// DateTime.MinValue when unset.
    /// </summary>
    public class GetProductsPurchasedInDateRangeRequest : PagedProductsRequest
    {
        public DateTime DateStart { get; set; }
        public DateTime DateEnd { get; set; }
        public ProductOrdering Ordering { get; set; }
    }

    public class GetRelatedProductsRequest : CustomerProductsRequest
    {
        [Range(1, long.MaxValue)] public long ProductId { get; set; }
    }

    /// <summary>
    /// These two add nothing to GetRelatedProductsRequest, so each still needs ProductId of at
    /// least 1 and is told apart only by type.
    /// </summary>
    public class GetProductsGroupByProductIdRequest : GetRelatedProductsRequest
    {
    }

    public class GetProductsAlsoBoughtRequest : GetRelatedProductsRequest
    {
    }

    public class GetProductsByTypeNameRequest : OrderedProductsRequest
    {
        [Required] public string TypeName { get; set; }
    }

    public class GetProductsByTypeNameResponse : ProductsResponse
    {
    }

    /// <summary>
    /// Base of the search requests. SearchTerm has no attribute, so null passes validation.
    /// </summary>
    public class SearchProductsRequest : OrderedProductsRequest
    {
        public string SearchTerm { get; set; }
    }

    public class SearchActiveProductsRequest : SearchProductsRequest
    {
        /// <summary>
        /// Nullable, so a search can leave this ordering unspecified.
        /// </summary>
        public OrderDirection? CallForPricingOrderDirection { get; set; }
    }

    public class SearchProductsByDepartmentRequest : SearchProductsRequest
    {
        [Range(1, long.MaxValue)] public long DepartmentId { get; set; }
    }

    public class SearchProductsByManufacturerRequest : SearchProductsRequest
    {
        [Range(1, long.MaxValue)] public long ManufacturerId { get; set; }
    }

    /// <summary>
    /// DepartmentId and ManufacturerId must both be at least 1, on top of the inherited ShopId
    /// check.
    /// </summary>
    public class SearchProductsByDepartmentAndManufacturerRequest : SearchProductsRequest
    {
        [Range(1, long.MaxValue)] public long DepartmentId { get; set; }
        [Range(1, long.MaxValue)] public long ManufacturerId { get; set; }
    }

    public class GetActiveProductsBySearchRequest : SearchProductsRequest
    {
    }

    public class GetActiveProductsBySearchResponse : ProductsResponse
    {
    }

    /// <summary>
    /// Unlike the listing requests, this one makes LanguageLocalization [Required], so null, empty
    /// or whitespace-only values fail validation. The reply is a plain list of strings.
    /// </summary>
    public class GetPredictiveSearchResultsRequest
    {
        [Range(1, long.MaxValue)] public long ShopId { get; set; }
        [Required] public string LanguageLocalization { get; set; }
        public string SearchTerm { get; set; }
        public long? CustomerId { get; set; }
    }

    public class GetPredictiveSearchResultsResponse
    {
        public List<string> Results { get; set; }
    }

    /// <summary>
    /// The singular and plural image requests both key on ProductId. Removal names the image by its
    /// required Url string.
    /// </summary>
    public class SetProductImageRequest
    {
        [Range(1, long.MaxValue)] public long ProductId { get; set; }
        [Required] public ProductImage Image { get; set; }
    }

    public class SetProductImageResponse
    {
    }

    public class SetProductImagesRequest
    {
        [Range(1, long.MaxValue)] public long ProductId { get; set; }
        [Required] public List<ProductImage> Images { get; set; }
    }

    public class SetProductImagesResponse
    {
    }

    public class RemoveProductImageRequest
    {
        [Range(1, long.MaxValue)] public long ProductId { get; set; }
        [Required] public string Url { get; set; }
    }

    public class RemoveProductImageResponse
    {
    }

    public class GetProductImagesRequest
    {
        [Range(1, long.MaxValue)] public long ProductId { get; set; }
    }

    public class GetProductImagesResponse
    {
        public List<ProductImage> Images { get; set; }
    }

    /// <summary>
    /// The inventory and digital-download requests follow one pattern: ProductId of at least 1 plus
    /// a required object or list, where a list may be empty.
    /// </summary>
    public class UpdateInventoryRequest
    {
        [Range(1, long.MaxValue)] public long ProductId { get; set; }
        [Required] public ProductInventory Inventory { get; set; }
    }

    public class UpdateInventoryResponse
    {
    }

    public class UpdateInventoriesRequest
    {
        [Range(1, long.MaxValue)] public long ProductId { get; set; }
        [Required] public List<ProductInventory> Inventories { get; set; }
    }

    public class UpdateInventoriesResponse
    {
    }

    public class GetInventoriesRequest
    {
        [Range(1, long.MaxValue)] public long ProductId { get; set; }
    }

    public class GetInventoriesResponse
    {
        public List<ProductInventory> Inventories { get; set; }
    }

    public class CreateProductDigitalDownloadRequest
    {
        [Range(1, long.MaxValue)] public long ProductId { get; set; }
        [Required] public ProductDigitalDownload DigitalDownload { get; set; }
    }

    public class CreateProductDigitalDownloadResponse
    {
    }

    public class UpdateProductDigitalDownloadRequest
    {
        [Range(1, long.MaxValue)] public long ProductId { get; set; }
        [Required] public ProductDigitalDownload DigitalDownload { get; set; }
    }

    public class UpdateProductDigitalDownloadResponse
    {
    }

    public class GetDigitalDownloadsByProductRequest
    {
        [Range(1, long.MaxValue)] public long ProductId { get; set; }
    }

    public class GetDigitalDownloadsByProductResponse
    {
        public List<ProductDigitalDownload> DigitalDownloads { get; set; }
    }
}

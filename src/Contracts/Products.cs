/*
 * Declares the WCF service contract for products. Each operation takes a single request message
 * and returns a response message, so those classes make up the whole wire format between clients
 * and the service implementation. Many listing and search operations share ProductsResponse, so a
 * change to that type reaches all of them at once.
 */
namespace Telravex.Acs.Services
{
    using System.ServiceModel;
    using Telravex.Acs.EntityServices;
    using Telravex.Acs.Services.Messages.Products;

    /// <summary>
    /// The namespace comes from the shared Namespaces.EntityServices constant used by the other
    /// entity contracts. Changing it changes the XML namespace of every message here, and clients
    /// built against the old one no longer match.
    /// </summary>
    [ServiceContract(Namespace = Namespaces.EntityServices)]
    public interface IProductService
    {
        /// <summary>
        /// The method name, not an overload signature, identifies each operation on the wire.
        /// Renaming any method here changes the contract even if its parameter and return types
        /// stay the same.
        /// </summary>
        [OperationContract] CreateProductResponse CreateProduct(CreateProductRequest request);
        /// <summary>
        /// Reuses CreateProductResponse, so both create paths return the same shape and only the
        /// request type differs.
        /// </summary>
        [OperationContract] CreateProductResponse CreateProductWithId(CreateProductWithIdRequest request);
        [OperationContract] UpdateProductResponse UpdateProduct(UpdateProductRequest request);
        [OperationContract] DeleteProductResponse DeleteProduct(DeleteProductRequest request);
        [OperationContract] SetRelatedProductsResponse SetRelatedProducts(SetRelatedProductsRequest request);
        [OperationContract] RemoveProductRelationResponse RemoveProductRelation(RemoveProductRelationRequest request);
        [OperationContract] SetProductGroupResponse AddProductsToGroup(SetProductGroupRequest request);
        [OperationContract] RemoveProductFromGroupResponse RemoveProductFromGroup(RemoveProductFromGroupRequest request);
        [OperationContract] GetProductResponse GetProduct(GetProductRequest request);
        /// <summary>
        /// Takes the same GetProductRequest as GetProduct, so the two are told apart only by the
        /// operation name, not by the message.
        /// </summary>
        [OperationContract] GetProductResponse GetActiveProduct(GetProductRequest request);
        [OperationContract] GetProductWithDetailsResponse GetProductWithDetails(GetProductWithDetailsRequest request);
        [OperationContract] ProductsResponse GetProducts(GetProductsRequest request);
        [OperationContract] ProductsResponse GetProductsByDepartmentAll(GetProductsByDepartmentAllRequest request);
        [OperationContract] ProductsResponse GetProductsByDepartment(GetProductsByDepartmentRequest request);
        /// <summary>
        /// Shares its request type with GetProductsByDepartment, so a field added to that request
        /// affects both operations.
        /// </summary>
        [OperationContract] ProductsResponse GetProductsByDepartmentAdmin(GetProductsByDepartmentRequest request);
        [OperationContract] ProductsResponse GetProductsByManufacturer(GetProductsByManufacturerRequest request);
        /// <summary>
        /// Takes GetProductsByManufacturerRequest rather than a request of its own. It therefore
        /// carries exactly the same input message as GetProductsByManufacturer.
        /// </summary>
        [OperationContract] ProductsResponse GetProductsModelNo(GetProductsByManufacturerRequest request);
        [OperationContract] ProductsResponse GetProductsDepartmentFeatured(GetProductsDepartmentFeaturedRequest request);
        [OperationContract] ProductsResponse GetProductsHomeFeatured(GetProductsHomeFeaturedRequest request);
        [OperationContract] ProductsResponse GetProductsNew(GetProductsNewRequest request);
        [OperationContract] ProductsResponse GetProductsPurchasedInDateRange(GetProductsPurchasedInDateRangeRequest request);
        [OperationContract] ProductsResponse GetRelatedProducts(GetRelatedProductsRequest request);
        [OperationContract] ProductsResponse GetProductsGroupByProductId(GetProductsGroupByProductIdRequest request);
        [OperationContract] ProductsResponse GetProductsAlsoBought(GetProductsAlsoBoughtRequest request);
        [OperationContract] ProductsResponse GetProductsTopSelling(GetProductsTopSellingRequest request);
        [OperationContract] ProductsResponse GetProductsOnSale(GetProductsOnSaleRequest request);
        [OperationContract] ProductsResponse SearchProducts(SearchProductsRequest request);
        [OperationContract] ProductsResponse SearchActiveProducts(SearchActiveProductsRequest request);
        [OperationContract] ProductsResponse SearchProductsByDepartment(SearchProductsByDepartmentRequest request);
        [OperationContract] ProductsResponse SearchProductsByManufacturer(SearchProductsByManufacturerRequest request);
        [OperationContract] ProductsResponse SearchProductsByDepartmentAndManufacturer(SearchProductsByDepartmentAndManufacturerRequest request);
        /// <summary>
        /// One of the few search operations with a dedicated response type instead of the shared
        /// ProductsResponse.
        /// </summary>
        [OperationContract] GetActiveProductsBySearchResponse GetActiveProductsBySearch(GetActiveProductsBySearchRequest request);
        [OperationContract] GetDigitalDownloadsByProductResponse GetDigitalDownloadsByProduct(GetDigitalDownloadsByProductRequest request);
        [OperationContract] UpdateInventoriesResponse UpdateInventories(UpdateInventoriesRequest request);
        [OperationContract] UpdateInventoryResponse UpdateInventory(UpdateInventoryRequest request);
        [OperationContract] GetInventoriesResponse GetInventories(GetInventoriesRequest request);
        [OperationContract] SetProductImagesResponse SetProductImages(SetProductImagesRequest request);
        [OperationContract] SetProductImageResponse SetProductImage(SetProductImageRequest request);
        [OperationContract] RemoveProductImageResponse RemoveProductImage(RemoveProductImageRequest request);
        [OperationContract] CreateProductDigitalDownloadResponse CreateProductDigitalDownload(CreateProductDigitalDownloadRequest request);
        [OperationContract] UpdateProductDigitalDownloadResponse UpdateProductDigitalDownload(UpdateProductDigitalDownloadRequest request);
        [OperationContract] GetPredictiveSearchResultsResponse GetPredictiveSearchResults(GetPredictiveSearchResultsRequest request);
        [OperationContract] GetProductsByTypeNameResponse GetProductsByTypeName(GetProductsByTypeNameRequest request);
        [OperationContract] ProductsResponse GetActiveProductsByIds(GetActiveProductsByIdsRequest request);
        [OperationContract] GetProductsComparisonResponse GetProductsComparison(GetProductsComparisonRequest request);
        [OperationContract] GetProductImagesResponse GetProductImages(GetProductImagesRequest request);
    }
}

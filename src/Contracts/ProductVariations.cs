/*
 * WCF contract for product variations: create, update, delete and three reads.
 */
namespace Telravex.Acs.Services
{
    using System.ServiceModel;
    using Telravex.Acs.EntityServices;
    using Telravex.Acs.Services.Messages.ProductVariations;

    [ServiceContract(Namespace = Namespaces.EntityServices)]
    public interface IProductVariationService
    {
        [OperationContract] CreateProductVariationResponse CreateProductVariation(CreateProductVariationRequest request);
        [OperationContract] UpdateProductVariationResponse UpdateProductVariation(UpdateProductVariationRequest request);
        [OperationContract] DeleteProductVariationResponse DeleteProductVariation(DeleteProductVariationRequest request);
        [OperationContract] GetProductVariationResponse GetProductVariation(GetProductVariationRequest request);
        /// <summary>
        /// GetProductVariationNew has its own types, NewGetProductVariationsRequest and
        /// NewGetProductVariationResponse, separate from those of GetProductVariation. The request
        /// name is plural while the response name is not.
        /// </summary>
        [OperationContract] NewGetProductVariationResponse GetProductVariationNew(NewGetProductVariationsRequest request);
        /// <summary>
        /// A variation can also be read by type name.
        /// </summary>
        [OperationContract] GetProductVariationByTypeNameResponse GetProductVariationByTypeName(GetProductVariationByTypeNameRequest request);
    }
}

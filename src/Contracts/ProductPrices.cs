/*
 * WCF contract for product prices: add, update, read, and a read of tiered prices. Each has its
 * own request and response message under the shared entity-services namespace.
 */
namespace Telravex.Acs.Services
{
    using System.ServiceModel;
    using Telravex.Acs.EntityServices;
    using Telravex.Acs.Services.Messages.ProductPrices;

    [ServiceContract(Namespace = Namespaces.EntityServices)]
    public interface IProductPriceService
    {
        [OperationContract] AddProductPriceResponse AddProductPrice(AddProductPriceRequest request);
        [OperationContract] UpdateProductPriceResponse UpdateProductPrice(UpdateProductPriceRequest request);
        [OperationContract] ReadProductPriceResponse ReadProductPrice(ReadProductPriceRequest request);
        [OperationContract] GetTieredProductPricesResponse GetTieredProductPrices(GetTieredProductPricesRequest request);
    }
}

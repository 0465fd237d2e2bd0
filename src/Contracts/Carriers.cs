/*
 * WCF contract for carrier records: create, update, delete, fetch one, and two listings per shop.
 */
namespace Telravex.Acs.Services
{
    using System.ServiceModel;
    using Telravex.Acs.EntityServices;
    using Telravex.Acs.Services.Messages.Carriers;

    [ServiceContract(Namespace = Namespaces.EntityServices)]
    public interface ICarrierService
    {
        [OperationContract] CreateCarrierResponse CreateCarrier(CreateCarrierRequest request);
        [OperationContract] UpdateCarrierResponse UpdateCarrier(UpdateCarrierRequest request);
        [OperationContract] DeleteCarrierResponse DeleteCarrier(DeleteCarrierRequest request);
        [OperationContract] GetCarrierResponse GetCarrier(GetCarrierRequest request);
        /// <summary>
        /// Both shop listings take GetCarriersRequest and return GetCarriersResponse, so a client
        /// can route either result through one handler.
        /// </summary>
        [OperationContract] GetCarriersResponse GetCarriersByShop(GetCarriersRequest request);
        [OperationContract] GetCarriersResponse ReadActiveByShop(GetCarriersRequest request);
    }
}

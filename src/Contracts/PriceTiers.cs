/*
 * WCF contract for price tiers: create, update, read one, read all and delete. It imports both the
 * PriceTier message namespace and its Serialisable sub-namespace, so the types used here resolve
 * from either one. Check both before moving a message type.
 */
namespace Telravex.Acs.Services
{
    using System.ServiceModel;
    using Telravex.Acs.EntityServices;
    using Telravex.Acs.Services.Messages.PriceTier;
    using Telravex.Acs.Services.Messages.PriceTier.Serialisable;

    [ServiceContract(Namespace = Namespaces.EntityServices)]
    public interface IPriceTierService
    {
        [OperationContract] CreatePriceTierResponse CreatePriceTier(CreatePriceTierRequest request);
        [OperationContract] UpdatePriceTierResponse UpdatePriceTier(UpdatePriceTierRequest request);
        [OperationContract] GetPriceTierResponse GetPriceTier(GetPriceTierRequest request);
        [OperationContract] GetAllPriceTiersResponse GetAllPriceTiers(GetAllPriceTiersRequest request);
        [OperationContract] DeletePriceTierResponse DeletePriceTier(DeletePriceTierRequest request);
    }
}

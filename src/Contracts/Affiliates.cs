/*
 * Declares two WCF contracts, one for affiliates and one for affiliate prices, both under the
 * shared entity-services XML namespace. They sit in Telravex.Acs.Services.Contracts, so clients
 * need that namespace to reference them.
 */
namespace Telravex.Acs.Services.Contracts
{
    using System.ServiceModel;
    using Telravex.Acs.EntityServices;
    using Telravex.Acs.Services.Messages.AffiliatePrices;
    using Telravex.Acs.Services.Messages.Affiliates;

    [ServiceContract(Namespace = Namespaces.EntityServices)]
    public interface IAffiliateService
    {
        [OperationContract] CreateAffiliateResponse CreateAffiliate(CreateAffiliateRequest request);
        [OperationContract] UpdateAffiliateResponse UpdateAffiliate(UpdateAffiliateRequest request);
        [OperationContract] DeleteAffiliateResponse DeleteAffiliate(DeleteAffiliateRequest request);
        [OperationContract] ReadAffiliateResponse ReadAffiliate(ReadAffiliateRequest request);
        /// <summary>
        /// Lookup by code returns the same response type as lookup by id, so one handler can
        /// process either result.
        /// </summary>
        [OperationContract] ReadAffiliateResponse ReadAffiliateByCode(ReadAffiliateByCodeRequest request);
        [OperationContract] ReadAffiliateBySearchTermResponse ReadAffiliatesBySearchTerm(ReadAffiliateBySearchTermRequest request);
    }

    [ServiceContract(Namespace = Namespaces.EntityServices)]
    public interface IAffiliatePriceService
    {
        /// <summary>
        /// No Name is set on the attribute, so each operation's wire name is its method name, and
        /// renaming a method changes the contract for existing clients.
        /// </summary>
        [OperationContract] AddAffiliatePriceResponse AddAffiliatePrice(AddAffiliatePriceRequest request);
        [OperationContract] UpdateAffiliatePriceResponse UpdateAffiliatePrice(UpdateAffiliatePriceRequest request);
        [OperationContract] ReadAffiliatePriceResponse ReadAffiliatePrice(ReadAffiliatePriceRequest request);
    }
}

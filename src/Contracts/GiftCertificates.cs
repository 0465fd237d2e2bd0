/*
 * WCF contract for gift certificates: create, delete and a lookup by amount. Each has its own
 * request and response message under the shared entity-services namespace.
 */
namespace Telravex.Acs.Services
{
    using System.ServiceModel;
    using Telravex.Acs.EntityServices;
    using Telravex.Acs.Services.Messages.GiftCertificates;

    [ServiceContract(Namespace = Namespaces.EntityServices)]
    public interface IGiftCertificateService
    {
        [OperationContract] CreateGiftCertificateResponse CreateGiftCertificate(CreateGiftCertificateRequest request);
        [OperationContract] DeleteGiftCertificateResponse DeleteGiftCertificate(DeleteGiftCertificateRequest request);
        [OperationContract] GetGiftCertificateByAmountResponse GetGiftCertificateByAmount(GetGiftCertificateByAmountRequest request);
    }
}

/*
 * WCF contract for product types and their typing information.
 */
namespace Telravex.Acs.Services
{
    using System.ServiceModel;
    using Telravex.Acs.EntityServices;
    using Telravex.Acs.Services.Messages.ProductTyping;

    [ServiceContract(Namespace = Namespaces.EntityServices)]
    public interface IProductTypingService
    {
        [OperationContract] GetProductTypesResponse GetProductTypes(GetProductTypesRequest request);
        [OperationContract] GetProductTypeResponse GetProductType(GetProductTypeRequest request);
        /// <summary>
        /// Reading and saving typing information both return TypingInformationResponse, so a save
        /// answers in the same shape as a read.
        /// </summary>
        [OperationContract] TypingInformationResponse GetTypingInformation(GetTypingInformationRequest request);
        [OperationContract] TypingInformationResponse SaveTypingInformation(SaveTypingInformationRequest request);
        /// <summary>
        /// Product types are created, modified and deleted through separate message pairs.
        /// </summary>
        [OperationContract] CreateProductTypeResponse CreateProductType(CreateProductTypeRequest request);
        [OperationContract] ModifyProductTypeResponse ModifyProductType(ModifyProductTypeRequest request);
        [OperationContract] DeleteProductTypeResponse DeleteProductType(DeleteProductTypeRequest request);
    }
}

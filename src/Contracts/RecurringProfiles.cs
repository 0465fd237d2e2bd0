/*
 * Declares the WCF contract for recurring profiles, giving each operation its own request and
 * response pair. The method name, not the message type name, becomes the operation name on the
 * wire. GetRecurringProfiles, for instance, carries GetAllRecurringProfiles messages.
 */
namespace Telravex.Acs.Services
{
    using System.ServiceModel;
    using Telravex.Acs.EntityServices;
    using Telravex.Acs.Services.Messages.RecurringProfiles;

    [ServiceContract(Namespace = Namespaces.EntityServices)]
    public interface IRecurringProfileService
    {
        [OperationContract] CreateRecurringProfileResponse CreateRecurringProfile(CreateRecurringProfileRequest request);
        [OperationContract] UpdateRecurringProfileResponse UpdateRecurringProfile(UpdateRecurringProfileRequest request);
        [OperationContract] GetRecurringProfileResponse GetRecurringProfile(GetRecurringProfileRequest request);
        [OperationContract] GetRecurringProfileByNameResponse GetRecurringProfileByName(GetRecurringProfileByNameRequest request);
        [OperationContract] GetAllRecurringProfilesResponse GetRecurringProfiles(GetAllRecurringProfilesRequest request);
        [OperationContract] DeleteRecurringProfileResponse DeleteRecurringProfile(DeleteRecurringProfileRequest request);
        [OperationContract] GetAllDurationModifiersResponse GetAllDurationModifiers(GetAllDurationModifiersRequest request);
        /// <summary>
        /// Associating and dissociating products are separate calls: this one and
        /// RemoveProductFromAllProfiles below. The contract has no combined replace operation.
        /// </summary>
        [OperationContract] AddProductToRecurringProfilesResponse AddProductToRecurringProfiles(AddProductToRecurringProfilesRequest request);
        [OperationContract] GetRecurringProfilesByProductIdResponse GetRecurringProfilesByProductId(GetRecurringProfilesByProductIdRequest request);
        [OperationContract] RemoveProductFromAllProfilesResponse RemoveProductFromAllProfiles(RemoveProductFromAllProfilesRequest request);
        [OperationContract] GetAllRecurringProfilesByProductAssociationResponse GetAllRecurringProfilesByProductAssociation(GetAllRecurringProfilesByProductAssociationRequest request);
        /// <summary>
        /// Sits beside GetRecurringProfilesByProductId with distinct message types, so the two can
        /// change independently.
        /// </summary>
        [OperationContract] GetActiveRecurringProfilesByProductIdResponse GetActiveRecurringProfilesByProductId(GetActiveRecurringProfilesByProductIdRequest request);
    }
}

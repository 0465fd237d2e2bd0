/*
 * Declares the WCF contract for users, roles and customer lookups, with one request message per
 * operation. Role membership can be changed one role at a time (AddRoleToUser, RemoveRoleFromUser)
 * or for a set of roles (AddUserToRoles, RemoveUserFromRoles). Each of these goes through its own
 * operation and message types.
 */
namespace Telravex.Acs.Services
{
    using System.ServiceModel;
    using Telravex.Acs.EntityServices;
    using Telravex.Acs.Services.Messages.Users;

    [ServiceContract(Namespace = Namespaces.EntityServices)]
    public interface IUserService
    {
        /// <summary>
        /// Spelled GetSecretQuestionByUserName here and GetSecretQuestionByUsername on
        /// IShopService; the two names are distinct wire operations.
        /// </summary>
        [OperationContract] GetSecretQuestionByUserNameResponse GetSecretQuestionByUserName(GetSecretQuestionByUserNameRequest request);
        [OperationContract] ChangeSecretQuestionResponse ChangeSecretQuestion(ChangeSecretQuestionRequest request);
        [OperationContract] ResetPasswordResponse ResetPassword(ResetPasswordRequest request);
        /// <summary>
        /// Returns the same ResetPasswordResponse as ResetPassword but takes its own request type,
        /// so the admin variant can carry different input.
        /// </summary>
        [OperationContract] ResetPasswordResponse ResetPasswordAsAdmin(ResetPasswordAsAdminRequest request);
        [OperationContract] GetAllCustomerUsersResponse GetAllCustomerUsers(GetAllCustomerUsersRequest request);
        [OperationContract] GetUsersBySearchResponse GetUsersBySearch(GetUsersBySearchRequest request);
        [OperationContract] SetCustomerUserResponse SetCustomerUser(SetCustomerUserRequest request);
        [OperationContract] AuthenticateCustomerResponse AuthenticateCustomer(AuthenticateCustomerRequest request);
        [OperationContract] AddRoleToUserResponse AddRoleToUser(AddRoleToUserRequest request);
        [OperationContract] ReadRolesForUserResponse ReadRolesForUser(ReadRolesForUserRequest request);
        [OperationContract] RemoveRoleFromUserResponse RemoveRoleFromUser(RemoveRoleFromUserRequest request);
        [OperationContract] GetAllRolesResponse GetAllRoles(GetAllRolesRequest request);
        [OperationContract] GetAdminUserRolesResponse GetAdminUserRoles(GetAdminUserRolesRequest request);
        [OperationContract] CreateRoleResponse CreateRole(CreateRoleRequest request);
        [OperationContract] DeleteRoleResponse DeleteRole(DeleteRoleRequest request);
        /// <summary>
        /// Mirrors AddRoleToUser and RemoveRoleFromUser with separate message types; the contract
        /// does not say whether one delegates to the other.
        /// </summary>
        [OperationContract] AddUserToRolesResponse AddUserToRoles(AddUserToRolesRequest request);
        [OperationContract] RemoveUserFromRolesResponse RemoveUserFromRoles(RemoveUserFromRolesRequest request);
        [OperationContract] GetUserRolesForAssociationResponse GetUserRolesForAssociation(GetUserRolesForAssociationRequest request);
        [OperationContract] UpdateUserRolesResponse UpdateUserRoles(UpdateUserRolesRequest request);
        [OperationContract] GetCustomerByPropertyValueResponse GetCustomerByPropertyValue(GetCustomerByPropertyValueRequest request);
        [OperationContract] CreatePropertyBagResponse CreatePropertyBag(CreatePropertyBagRequest request);
    }
}

/*
 * Request, response and fault types for the user service: secret questions and password resets,
 * customer user lookup and authentication, roles and user-role membership, and customer property
 * values. Users are named by a string (UserName or Username, as each class spells it) within a
 * ShopId, while customers and users are linked by numeric ids.
 */
namespace Telravex.Acs.Services.Messages.Users
{
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using Telravex.Acs.Dal;
    using Telravex.Acs.Dto;

    public class GetSecretQuestionByUserNameRequest
    {
        [Range(1, long.MaxValue)] public long ShopId { get; set; }
        [Required] public string UserName { get; set; }
    }

    public class GetSecretQuestionByUserNameResponse
    {
        /// <summary>
        /// Returns the question as a bare string, whereas the Shops messages return SecretQuestion
        /// objects.
        /// </summary>
        public string SecretQuestion { get; set; }
    }

    public class ChangeSecretQuestionRequest
    {
        [Range(1, long.MaxValue)] public long ShopId { get; set; }
        [Required] public string UserName { get; set; }
        [Required] public string Password { get; set; }
        [Required] public string SecretQuestion { get; set; }
        /// <summary>
        /// All five members are checked: ShopId must be at least 1 and the four strings non-blank,
        /// so Password must be sent along with the question and answer.
        /// </summary>
        [Required] public string SecretAnswer { get; set; }
    }

    public class ChangeSecretQuestionResponse
    {
    }

    public class ResetPasswordRequest
    {
        [Range(1, long.MaxValue)] public long ShopId { get; set; }
        [Required] public string UserName { get; set; }
        /// <summary>
        /// Answer and Role are optional and unvalidated, so a reset request with a null Answer
        /// passes validation.
        /// </summary>
        public string Answer { get; set; }
        public string Role { get; set; }
        [Required] public string EmailTemplateName { get; set; }
        /// <summary>
        /// TokenValues is optional; null passes validation.
        /// </summary>
        public List<TokenValue> TokenValues { get; set; }
    }

    /// <summary>
    /// Has the same members as ResetPasswordRequest except Answer.
    /// </summary>
    public class ResetPasswordAsAdminRequest
    {
        [Range(1, long.MaxValue)] public long ShopId { get; set; }
        [Required] public string UserName { get; set; }
        public string Role { get; set; }
        [Required] public string EmailTemplateName { get; set; }
        public List<TokenValue> TokenValues { get; set; }
    }

    public class ResetPasswordResponse
    {
    }

    public class GetAllCustomerUsersRequest
    {
        [Range(1, long.MaxValue)] public long ShopId { get; set; }
    }

    public class GetAllCustomerUsersResponse
    {
        public List<User> Users { get; set; }
    }

    public class GetUsersBySearchRequest
    {
        [Range(1, long.MaxValue)] public long ShopId { get; set; }
        /// <summary>
        /// SearchText is optional, so null passes validation.
        /// </summary>
        public string SearchText { get; set; }
    }

    public class GetUsersBySearchResponse
    {
        public List<User> Users { get; set; }
    }

    public class SetCustomerUserRequest
    {
        [Range(1, long.MaxValue)] public long CustomerId { get; set; }
        [Range(1, long.MaxValue)] public long UserId { get; set; }
    }

    public class SetCustomerUserResponse
    {
    }

    public class AuthenticateCustomerRequest
    {
        [Range(1, long.MaxValue)] public long ShopId { get; set; }
        [Required] public string UserName { get; set; }
        [Required] public string Password { get; set; }
    }

    public class AuthenticateCustomerResponse
    {
        public Customer Customer { get; set; }
    }

    public class AddRoleToUserRequest
    {
        [Range(1, long.MaxValue)] public long ShopId { get; set; }
        [Required] public string UserName { get; set; }
        [Required] public string Role { get; set; }
    }

    public class AddRoleToUserResponse
    {
    }

    public class RemoveRoleFromUserRequest
    {
        [Range(1, long.MaxValue)] public long ShopId { get; set; }
        [Required] public string UserName { get; set; }
        [Required] public string Role { get; set; }
    }

    public class RemoveRoleFromUserResponse
    {
    }

    public class ReadRolesForUserRequest
    {
        [Range(1, long.MaxValue)] public long ShopId { get; set; }
        [Required] public string UserName { get; set; }
    }

    public class ReadRolesForUserResponse
    {
        public List<Role> Roles { get; set; }
    }

    /// <summary>
    /// The request is empty, so role lists are not scoped by shop, unlike the user-role requests,
    /// which carry ShopId.
    /// </summary>
    public class GetAllRolesRequest
    {
    }

    public class GetAllRolesResponse
    {
        public List<Role> Roles { get; set; }
    }

    public class GetAdminUserRolesRequest
    {
    }

    public class GetAdminUserRolesResponse
    {
        public List<Role> Roles { get; set; }
    }

    public class CreateRoleRequest
    {
        /// <summary>
        /// Role is a single non-blank name, and neither CreateRoleRequest nor DeleteRoleRequest
        /// carries a ShopId.
        /// </summary>
        [Required] public string Role { get; set; }
    }

    public class CreateRoleResponse
    {
    }

    public class DeleteRoleRequest
    {
        [Required] public string Role { get; set; }
    }

    public class DeleteRoleResponse
    {
    }

    public class AddUserToRolesRequest
    {
        [Range(1, long.MaxValue)] public long ShopId { get; set; }
        /// <summary>
        /// Username is not Required here, unlike UserName in the single-role requests above. A null
        /// name passes validation, and so does an empty Roles list.
        /// </summary>
        public string Username { get; set; }
        [Required] public List<string> Roles { get; set; }
    }

    public class AddUserToRolesResponse
    {
    }

    public class RemoveUserFromRolesRequest
    {
        [Range(1, long.MaxValue)] public long ShopId { get; set; }
        public string Username { get; set; }
        [Required] public List<string> Roles { get; set; }
    }

    public class RemoveUserFromRolesResponse
    {
    }

    public class GetUserRolesForAssociationRequest
    {
        /// <summary>
        /// Nothing on this request is validated: ShopId 0 and a null Username both pass.
        /// </summary>
        public long ShopId { get; set; }
        public string Username { get; set; }
    }

    public class GetUserRolesForAssociationResponse
    {
        public List<ACSUserRole> Roles { get; set; }
    }

    /// <summary>
    /// Each entry pairs a role Name with an IsUserInRole flag for the user.
    /// </summary>
    public class ACSUserRole
    {
        public bool IsUserInRole { get; set; }
        public string Name { get; set; }
    }

    public class UpdateUserRolesRequest
    {
        [Range(1, long.MaxValue)] public long ShopId { get; set; }
        public string Username { get; set; }
        /// <summary>
        /// Roles must be non-null; an empty list passes validation.
        /// </summary>
        [Required] public List<string> Roles { get; set; }
    }

    public class UpdateUserRolesResponse
    {
    }

    public class GetCustomerByPropertyValueRequest
    {
        /// <summary>
        /// Only the value is given, with no property name or shop, and a single Customer comes
        /// back.
        /// </summary>
        [Required] public string PropertyItemValue { get; set; }
    }

    public class GetCustomerByPropertyValueResponse
    {
        public Customer Customer { get; set; }
    }

    public class CreatePropertyBagRequest
    {
        [Range(1, long.MaxValue)] public long CustomerId { get; set; }
        [Required] public string Name { get; set; }
        /// <summary>
        /// Value is optional, while Name must be non-blank.
        /// </summary>
        public string Value { get; set; }
    }

    public class CreatePropertyBagResponse
    {
    }

    public class UsersFault
    {
        public FaultDetail Detail { get; set; }

        /// <summary>
        /// The fault carries only one of these fourteen codes and no message text.
        /// </summary>
        public enum FaultDetail { CannotDeleteRole, CustomerIdNotValid, DuplicateRoleExists, General, InvalidEmailAddress, InvalidPassword, InvalidRole, MissingTokenNewPassword, NoAssociatedShopForCustomer, UserNotFound, UsersAssigned, WrongAnswer, WrongCredentials, WrongPassword }
    }
}

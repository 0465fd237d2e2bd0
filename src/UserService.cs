/*
 * Exposes user, role and customer operations as a service facade that validates each request,
 * hands the work to UsersLogic, PropertyBagsLogic or the static ASP.NET Roles API, and turns every
 * failure into a fault for the caller. Each public method has the same shape: ValidateRequest,
 * then the call, then a catch ladder ordered from specific to general. In most methods, validation
 * errors become validation faults and FaultException<UsersFault> from lower layers is logged and
 * rethrown as it is. Selected domain exceptions map to a UsersFault detail, and anything else is
 * logged and replaced by a generic fault. Methods that act on one user's roles first set
 * Roles.ApplicationName from the user's shop id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Security;
using Telravex.Acs.Dal;
using Telravex.Acs.Services.Faults;
using Telravex.Acs.Services.Messages.Users;
using Telravex.Exceptions;
using Telravex.Logging;

namespace Telravex.Acs.Services
{
    /// <summary>
    /// Has no instance fields. The only mutable state it touches is the static
    /// Roles.ApplicationName, which the user-role methods overwrite before calling the role
    /// provider.
    /// </summary>
    public class UserService : IUserService
    {
        #region Constants
        private const string TOKEN_NEW_PASSWORD = "NewPassword";
        #endregion

        #region Public Methods

        /// <summary>
        /// Returns the secret question for a user name. An unknown user is reported as
        /// WrongCredentials rather than a not-found detail, unlike ChangeSecretQuestion.
        /// </summary>
        public GetSecretQuestionByUserNameResponse GetSecretQuestionByUserName(
            GetSecretQuestionByUserNameRequest request)
        {
            // ValidateRequest runs inside the try, so its ValidationException is caught below and
            // converted into a validation fault instead of escaping raw.
            try
            {
                // VALIDATE REQUEST
                request.ValidateRequest("UserService");

                // PROCESS REQUEST
                return UsersLogic.GetSecretQuestionByUserName(request);
            }
            catch (ValidationException ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeValidationFaultException(ex);
            }
            catch (RecordNotFoundException ex)
            {
                // TO PREVENT AN ATTACKER FROM PROBING A SOLUTION TO UN-REGISTERED USERS, WE THROW THE SAME WRONG CREDENTIALS EXCEPTION
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeUsersFaultException(UsersFault.FaultDetail.WrongCredentials);
            }
            catch (System.ServiceModel.FaultException<UsersFault> ex)
            {
                // Faults already shaped as UsersFault by the logic layer pass through after
                // logging. Without this catch, the final Exception handler would replace them with
                // the unexpected fault, because FaultException<UsersFault> is also an Exception.
                EventLogger.LogEvent(ex);
                throw ex;
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                // Any other failure is logged in full here, and the caller only receives the
                // generic unexpected fault.
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Changes the secret question. Exceptions from the logic layer map to distinct details: a
        /// missing user is UserNotFound, a bad user name is WrongCredentials and a bad password is
        /// WrongPassword.
        /// </summary>
        public ChangeSecretQuestionResponse ChangeSecretQuestion(ChangeSecretQuestionRequest request)
        {
            try
            {
                // VALIDATE REQUEST
                request.ValidateRequest("UserService");

                // PROCESS REQUEST
                return UsersLogic.ChangeSecretQuestion(request);
            }
            catch (ValidationException ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeValidationFaultException(ex);
            }
            catch (RecordNotFoundException ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeUsersFaultException(UsersFault.FaultDetail.UserNotFound);
            }
            catch (InvalidUserNameException ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeUsersFaultException(UsersFault.FaultDetail.WrongCredentials);
            }
            catch (InvalidPasswordException ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeUsersFaultException(UsersFault.FaultDetail.WrongPassword);
            }
            catch (System.ServiceModel.FaultException<UsersFault> ex)
            {
                EventLogger.LogEvent(ex);
                throw ex;
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Self-service reset path. It calls the shared ResetPassword logic with false as the
        /// second argument, while the admin variant below passes true.
        /// </summary>
        public ResetPasswordResponse ResetPassword(ResetPasswordRequest request)
        {
            try
            {
                // VALIDATE REQUEST
                request.ValidateRequest("UserService");

                // PROCESS REQUEST
                return UsersLogic.ResetPassword(request, false);
            }
            catch (ValidationException ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeValidationFaultException(ex);
            }
            catch (InvalidUserNameException ex)
            {
                // TO PREVENT AN ATTACKER FROM PROBING A SOLUTION TO UN-REGISTERED USERS, WE THROW THE SAME WRONG CREDENTIALS EXCEPTION
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeUsersFaultException(UsersFault.FaultDetail.WrongCredentials);
            }
            catch (MissingTokenNewPasswordException ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeUsersFaultException(UsersFault.FaultDetail.MissingTokenNewPassword);
            }
            catch (InvalidEmailAddressException ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeUsersFaultException(UsersFault.FaultDetail.InvalidEmailAddress);
            }
            catch (MembershipPasswordException ex)
            {
                EventLogger.LogEvent(ex);
                // The membership API raises MembershipPasswordException for a wrong password
                // answer, so it is reported as WrongAnswer.
                throw FaultsAssembler.MakeUsersFaultException(UsersFault.FaultDetail.WrongAnswer);
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                // Here unmatched exceptions become the General users fault rather than the
                // unexpected fault. There is no pass-through catch for FaultException<UsersFault>,
                // so such faults from the logic layer also end here as General.
                throw FaultsAssembler.MakeUsersFaultException(UsersFault.FaultDetail.General);
            }
        }

        /// <summary>
        /// Admin reset. It copies the admin request into a ResetPasswordRequest with a blank Answer
        /// and runs the same logic with true as the flag, so the caller supplies no secret answer.
        /// </summary>
        public ResetPasswordResponse ResetPasswordAsAdmin(ResetPasswordAsAdminRequest request)
        {
            try
            {
                // VALIDATE REQUEST
                request.ValidateRequest("UserService");

                // PROCESS REQUEST
                var resetPasswordRequest = new ResetPasswordRequest
                {
                    Answer = string.Empty, // HARD CODED
                    EmailTemplateName = request.EmailTemplateName,
                    Role = request.Role,
                    ShopId = request.ShopId,
                    TokenValues = request.TokenValues,
                    UserName = request.UserName
                };
                // CAN GET USER (WITH PASSWORD)
                return UsersLogic.ResetPassword(resetPasswordRequest, true);
            }
            catch (ValidationException ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeValidationFaultException(ex);
            }
            catch (System.ServiceModel.FaultException<UsersFault> ex)
            {
                EventLogger.LogEvent(ex);
                throw;
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Lists customer users. The response comes straight from UsersLogic; this method only adds
        /// validation and fault mapping.
        /// </summary>
        public GetAllCustomerUsersResponse GetAllCustomerUsers(GetAllCustomerUsersRequest request)
        {
            try
            {
                // VALIDATE REQUEST
                request.ValidateRequest("UserService");

                // PROCESS REQUEST
                return UsersLogic.GetAllCustomerUsers(request);
            }
            catch (ValidationException ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeValidationFaultException(ex);
            }
            catch (System.ServiceModel.FaultException<UsersFault> ex)
            {
                EventLogger.LogEvent(ex);
                throw ex;
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Searches users through UsersLogic and returns its response unchanged, with the standard
        /// validation and fault mapping around it.
        /// </summary>
        public GetUsersBySearchResponse GetUsersBySearch(GetUsersBySearchRequest request)
        {
            try
            {
                // VALIDATE REQUEST
                request.ValidateRequest("UserService");

                // PROCESS REQUEST
                return UsersLogic.GetUsersBySearch(request);
            }
            catch (ValidationException ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeValidationFaultException(ex);
            }
            catch (System.ServiceModel.FaultException<UsersFault> ex)
            {
                EventLogger.LogEvent(ex);
                throw ex;
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Saves a customer user through UsersLogic. Faults raised there pass through, and other
        /// exceptions become the unexpected fault.
        /// </summary>
        public SetCustomerUserResponse SetCustomerUser(SetCustomerUserRequest request)
        {
            try
            {
                // VALIDATE REQUEST
                request.ValidateRequest("UserService");

                // PROCESS REQUEST
                return UsersLogic.SetCustomerUser(request);
            }
            catch (ValidationException ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeValidationFaultException(ex);
            }
            catch (System.ServiceModel.FaultException<UsersFault> ex)
            {
                EventLogger.LogEvent(ex);
                throw ex;
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Authenticates a customer. Only RecordNotFoundException&lt;Customer&gt; is reported as
        /// NoAssociatedShopForCustomer; not-found exceptions of other types are not matched by that
        /// catch and fall to the unexpected fault.
        /// </summary>
        public AuthenticateCustomerResponse AuthenticateCustomer(AuthenticateCustomerRequest request)
        {
            try
            {
                // VALIDATE REQUEST
                request.ValidateRequest("UserService");

                // PROCESS REQUEST
                return UsersLogic.AuthenticateCustomer(request);
            }
            catch (ValidationException ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeValidationFaultException(ex);
            }
            catch (RecordNotFoundException<Customer> ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeUsersFaultException(UsersFault.FaultDetail.NoAssociatedShopForCustomer);
            }
            catch (System.ServiceModel.FaultException<UsersFault> ex)
            {
                EventLogger.LogEvent(ex);
                throw ex;
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Adds a role to a user entirely inside UsersLogic. This layer only validates and maps
        /// faults.
        /// </summary>
        public AddRoleToUserResponse AddRoleToUser(AddRoleToUserRequest request)
        {
            try
            {
                // VALIDATE REQUEST
                request.ValidateRequest("UserService");

                // PROCESS REQUEST
                return UsersLogic.AddRoleToUser(request);
            }
            catch (ValidationException ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeValidationFaultException(ex);
            }
            catch (System.ServiceModel.FaultException<UsersFault> ex)
            {
                EventLogger.LogEvent(ex);
                throw ex;
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Reads a user's roles through UsersLogic, with the same validation and fault mapping as
        /// the other pass-through methods.
        /// </summary>
        public ReadRolesForUserResponse ReadRolesForUser(ReadRolesForUserRequest request)
        {
            try
            {
                // VALIDATE REQUEST
                request.ValidateRequest("UserService");

                // PROCESS REQUEST
                return UsersLogic.ReadRolesForUser(request);
            }
            catch (ValidationException ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeValidationFaultException(ex);
            }
            catch (System.ServiceModel.FaultException<UsersFault> ex)
            {
                EventLogger.LogEvent(ex);
                throw ex;
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Removes a role from a user through UsersLogic, with the standard validation and fault
        /// mapping.
        /// </summary>
        public RemoveRoleFromUserResponse RemoveRoleFromUser(RemoveRoleFromUserRequest request)
        {
            try
            {
                // VALIDATE REQUEST
                request.ValidateRequest("UserService");

                // PROCESS REQUEST
                return UsersLogic.RemoveRoleFromUser(request);
            }
            catch (ValidationException ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeValidationFaultException(ex);
            }
            catch (System.ServiceModel.FaultException<UsersFault> ex)
            {
                EventLogger.LogEvent(ex);
                throw ex;
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Returns the roles from UsersLogic.ReadAllRoles, wrapped in a new response object.
        /// </summary>
        public GetAllRolesResponse GetAllRoles(GetAllRolesRequest request)
        {
            try
            {
                // VALIDATE REQUEST
                request.ValidateRequest("UserService");

                // PROCESS REQUEST
                var roles = UsersLogic.ReadAllRoles();
                return new GetAllRolesResponse
                {
                    Roles = roles
                };
            }
            catch (ValidationException ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeValidationFaultException(ex);
            }
            catch (System.ServiceModel.FaultException<UsersFault> ex)
            {
                EventLogger.LogEvent(ex);
                throw ex;
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Returns the roles from UsersLogic.ReadAdminUserRoles, wrapped in a response the same way
        /// GetAllRoles does.
        /// </summary>
        public GetAdminUserRolesResponse GetAdminUserRoles(GetAdminUserRolesRequest request)
        {
            try
            {
                // VALIDATE REQUEST
                request.ValidateRequest("UserService");

                // PROCESS REQUEST
                var roles = UsersLogic.ReadAdminUserRoles();
                return new GetAdminUserRolesResponse
                {
                    Roles = roles
                };
            }
            catch (ValidationException ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeValidationFaultException(ex);
            }
            catch (System.ServiceModel.FaultException<UsersFault> ex)
            {
                EventLogger.LogEvent(ex);
                throw ex;
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Creates the role directly through the Roles API. The provider raises ProviderException
        /// when it rejects the role, for example when it already exists.
        /// </summary>
        public CreateRoleResponse CreateRole(CreateRoleRequest request)
        {
            try
            {
                // VALIDATE REQUEST
                request.ValidateRequest("UserService");

                // PROCESS REQUEST
                Roles.CreateRole(request.Role);
                return new CreateRoleResponse();
            }
            catch (ValidationException ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeValidationFaultException(ex);
            }
            catch (System.Configuration.Provider.ProviderException)
            {
                // The rejection is reported as InvalidRole, and this path writes nothing to the
                // event log.
                throw FaultsAssembler.MakeUsersFaultException(UsersFault.FaultDetail.InvalidRole);
            }
            catch (System.ServiceModel.FaultException<UsersFault> ex)
            {
                EventLogger.LogEvent(ex);
                throw ex;
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Deletes the role with throwOnPopulatedRole set to true. The provider therefore refuses
        /// to delete a role that still has members and raises ProviderException, which is reported
        /// as CannotDeleteRole.
        /// </summary>
        public DeleteRoleResponse DeleteRole(DeleteRoleRequest request)
        {
            try
            {
                // VALIDATE REQUEST
                request.ValidateRequest("UserService");

                // PROCESS REQUEST
                Roles.DeleteRole(request.Role, true);
                return new DeleteRoleResponse();
            }
            catch (ValidationException ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeValidationFaultException(ex);
            }
            catch (System.Configuration.Provider.ProviderException)
            {
                throw FaultsAssembler.MakeUsersFaultException(UsersFault.FaultDetail.CannotDeleteRole);
            }
            catch (System.ServiceModel.FaultException<UsersFault> ex)
            {
                EventLogger.LogEvent(ex);
                throw ex;
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Adds the user to the requested roles within the user's shop. An empty user name, or a
        /// user that UsersLogic does not find, is not an error: nothing changes and an empty
        /// response is returned.
        /// </summary>
        public AddUserToRolesResponse AddUserToRoles(AddUserToRolesRequest request)
        {
            try
            {
                // VALIDATE REQUEST
                request.ValidateRequest("UserService");

                // PROCESS REQUEST
                if (!string.IsNullOrEmpty(request.Username))
                {
                    // The shop id from the request narrows the lookup. The returned user's ShopId
                    // and UserName are then used for the role calls.
                    var user = UsersLogic.GetUserByUserName(request.Username, request.ShopId);
                    if (user != null)
                    {
                        // Points the role provider at the user's shop before the change, so the
                        // roles are added in that shop's role set rather than whichever one was
                        // set last.
                        Roles.ApplicationName = user.ShopId.ToString();
                        UsersLogic.AddUserToRoles(user.UserName, request.Roles);
                    }
                }
                // The same empty response is returned whether or not any role was added.
                return new AddUserToRolesResponse();
            }
            catch (ValidationException ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeValidationFaultException(ex);
            }
            catch (System.ServiceModel.FaultException<UsersFault> ex)
            {
                EventLogger.LogEvent(ex);
                throw ex;
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Mirror of AddUserToRoles. Roles are removed only when a user name is given and the user
        /// is found; otherwise the call silently does nothing.
        /// </summary>
        public RemoveUserFromRolesResponse RemoveUserFromRoles(RemoveUserFromRolesRequest request)
        {
            try
            {
                // VALIDATE REQUEST
                request.ValidateRequest("UserService");

                // PROCESS REQUEST
                if (!string.IsNullOrEmpty(request.Username))
                {
                    var user = UsersLogic.GetUserByUserName(request.Username, request.ShopId);
                    if (user != null)
                    {
                        // Selects the user's shop in the role provider, so the removal applies to
                        // that shop's role set.
                        Roles.ApplicationName = user.ShopId.ToString();
                        UsersLogic.RemoveUserFromRoles(user.UserName, request.Roles);
                    }
                }

                return new RemoveUserFromRolesResponse();
            }
            catch (ValidationException ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeValidationFaultException(ex);
            }
            catch (System.ServiceModel.FaultException<UsersFault> ex)
            {
                EventLogger.LogEvent(ex);
                throw ex;
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Builds a checklist of every role from ReadAllRoles, each with a flag showing whether the
        /// given user holds it. For example, roles Admin and Staff with a user only in Staff give
        /// Admin false and Staff true.
        /// </summary>
        public GetUserRolesForAssociationResponse GetUserRolesForAssociation(GetUserRolesForAssociationRequest request)
        {
            try
            {
                // VALIDATE REQUEST
                request.ValidateRequest("UserService");

                // PROCESS REQUEST
                var response = new GetUserRolesForAssociationResponse();
                var roles = new List<ACSUserRole>();
                // The list of role names comes from UsersLogic, while membership is checked
                // through the Roles API.
                var availableRoles = UsersLogic.ReadAllRoles();
                foreach (Role role in availableRoles)
                {
                    // Starts false, so with no user name or an unknown user every role is still
                    // listed but unchecked.
                    var isUserInRole = false;
                    if (!string.IsNullOrEmpty(request.Username))
                    {
                        // The user is looked up again on each pass of the loop, with the same name
                        // and shop each time.
                        var user = UsersLogic.GetUserByUserName(request.Username, request.ShopId);
                        if (user != null)
                        {
                            // The shop must be set before IsUserInRole, so membership is checked
                            // in the user's own shop's role set.
                            Roles.ApplicationName = user.ShopId.ToString();
                            isUserInRole = Roles.IsUserInRole(user.UserName, role.Name);
                        }
                    }
                    roles.Add(new ACSUserRole
                    {
                        IsUserInRole = isUserInRole,
                        Name = role.Name,
                    });
                }
                // The response holds one entry per available role, in the order ReadAllRoles
                // returned them.
                response.Roles = roles;
                return response;
            }
            catch (ValidationException ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeValidationFaultException(ex);
            }
            catch (System.ServiceModel.FaultException<UsersFault> ex)
            {
                EventLogger.LogEvent(ex);
                throw ex;
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Replaces the user's roles in the user's shop with exactly the requested list: every
        /// current role is removed, then the requested ones are added. For example, current Admin
        /// and Staff with a request for Staff and Billing ends with Staff and Billing.
        /// </summary>
        public UpdateUserRolesResponse UpdateUserRoles(UpdateUserRolesRequest request)
        {
            try
            {
                // VALIDATE REQUEST
                request.ValidateRequest("UserService");

                // PROCESS REQUEST
                if (!string.IsNullOrEmpty(request.Username))
                {
                    var user = UsersLogic.GetUserByUserName(request.Username, request.ShopId);
                    if (user != null)
                    {
                        Roles.ApplicationName = user.ShopId.ToString();
                        var currentRoles = Roles.GetRolesForUser(user.UserName);
                        // The Roles API rejects an empty role-name array, so removal is skipped
                        // when the user has no roles.
                        if (currentRoles.Length > 0)
                        {
                            // Removal must come first. Adding first and then removing the current
                            // set would strip any requested role the user already had.
                            Roles.RemoveUserFromRoles(user.UserName, currentRoles);
                        }
                        // Same guard for the add step. An empty request list leaves the user with
                        // no roles at all.
                        if (request.Roles.Count > 0)
                        {
                            Roles.AddUserToRoles(user.UserName, request.Roles.ToArray());
                        }
                    }
                }
                return new UpdateUserRolesResponse();
            }
            catch (ValidationException ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeValidationFaultException(ex);
            }
            catch (System.ServiceModel.FaultException<UsersFault> ex)
            {
                EventLogger.LogEvent(ex);
                throw ex;
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Looks up a customer by a property value. There is no pass-through for
        /// FaultException&lt;UsersFault&gt;, so any failure after validation, including a users
        /// fault, reaches the caller as the unexpected fault.
        /// </summary>
        public GetCustomerByPropertyValueResponse GetCustomerByPropertyValue(GetCustomerByPropertyValueRequest request)
        {
            try
            {
                request.ValidateRequest("UserService");

                return UsersLogic.GetCustomerByPropertyValue(request.PropertyItemValue);
            }
            catch (ValidationException ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeValidationFaultException(ex);
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Stores a named value for a customer through PropertyBagsLogic and returns an empty
        /// response. Fault handling is the same two-level scheme as the lookup above.
        /// </summary>
        public CreatePropertyBagResponse CreatePropertyBag(CreatePropertyBagRequest request)
        {
            try
            {
                request.ValidateRequest("UserService");

                PropertyBagsLogic.CreatePropertyBag(request.Name, request.Value, request.CustomerId);

                return new CreatePropertyBagResponse();
            }
            catch (ValidationException ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeValidationFaultException(ex);
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }
        #endregion
    }
}

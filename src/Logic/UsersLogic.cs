/*
 * Handles a shop's user accounts. It looks up users by shop and user name, checks passwords and
 * secret answers against stored SHA-256 hashes, and resets passwords by mailing a generated one.
 * It also lists users with their hashes stripped and links users to customers and roles. Each
 * method that reads the database opens its own data context and disposes it before returning, so
 * returned entities are no longer attached to it. Role changes go through the static Roles facade.
 * Its ApplicationName must be set to the shop id before each call so the provider acts on that
 * shop's roles.
 */
namespace Telravex.Acs.Services
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net.Mail;
    using System.Security.Cryptography;
    using System.Text;
    using System.Web.Security;
    using Telravex.Acs.Dal;
    using Telravex.Acs.Services.Faults;
    using Telravex.Acs.Services.Messages.Users;
    using Telravex.Exceptions;

    public static class UsersLogic
    {
        /// <summary>
        /// 57 characters: the alphabet without I, O and l, plus the digits 2 to 9 (0 and 1 are left
        /// out).
        /// </summary>
        private const string PasswordCharacters = "ABCDEFGHJKLMNPQRSTUVWXYZabcdefghijkmnopqrstuvwxyz23456789";

        /// <summary>
        /// Gives 64 uppercase hex characters, the 32 SHA-256 bytes of the UTF-8 text. Null hashes
        /// the same as an empty string. Every stored password and answer hash in this class is
        /// compared against this method's output, so changing it invalidates all stored hashes.
        /// </summary>
        public static string HashPassword(string text)
        {
            return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(text ?? string.Empty)));
        }

        /// <summary>
        /// Gives null when no user has that name in that shop; the same name may exist in other
        /// shops. The returned entity outlives the context it was read from.
        /// </summary>
        public static User GetUserByUserName(string userName, long shopId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                return db.Users.FirstOrDefault(u => u.ShopId == shopId && u.UserName == userName);
            }
        }

        public static GetSecretQuestionByUserNameResponse GetSecretQuestionByUserName(GetSecretQuestionByUserNameRequest request)
        {
            // An unknown user gives RecordNotFoundException rather than a null question.
            var user = GetUserByUserName(request.UserName, request.ShopId) ?? throw new RecordNotFoundException<User>();
            return new GetSecretQuestionByUserNameResponse { SecretQuestion = user.SecretQuestion };
        }

        public static ChangeSecretQuestionResponse ChangeSecretQuestion(ChangeSecretQuestionRequest request)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var user = db.Users.FirstOrDefault(u => u.ShopId == request.ShopId && u.UserName == request.UserName) ?? throw new RecordNotFoundException<User>();
                // The current password must match before the question changes, so the caller must
                // know it.
                if (user.PasswordHash != HashPassword(request.Password))
                {
                    throw new InvalidPasswordException();
                }
                user.SecretQuestion = request.SecretQuestion;
                // Only the answer's hash is kept, which is why ResetPassword compares
                // HashPassword(request.Answer) with it.
                user.SecretAnswerHash = HashPassword(request.SecretAnswer);
                db.SubmitChanges();
                return new ChangeSecretQuestionResponse();
            }
        }

        public static ResetPasswordResponse ResetPassword(ResetPasswordRequest request, bool asAdmin)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var user = db.Users.FirstOrDefault(u => u.ShopId == request.ShopId && u.UserName == request.UserName);
                // Set before IsUserInRole so the role check reads this shop's roles.
                Roles.ApplicationName = request.ShopId.ToString();
                // An unknown user and a user lacking the requested role give the same exception.
                // An empty Role skips the role check.
                if (user == null || (!string.IsNullOrEmpty(request.Role) && !Roles.IsUserInRole(user.UserName, request.Role)))
                {
                    throw new InvalidUserNameException();
                }
                // Admin resets skip the secret answer check.
                if (!asAdmin && user.SecretAnswerHash != HashPassword(request.Answer))
                {
                    throw new MembershipPasswordException();
                }
                var template = db.ShopConfigurations
                    .Where(c => c.ShopId == request.ShopId && c.Type == "EmailTemplate" && c.Key == request.EmailTemplateName)
                    .Select(c => c.Value)
                    .FirstOrDefault();
                // Checked before anything is changed. A missing template and a template without
                // the [NewPassword] token both stop the reset.
                if (template == null || !template.Contains("[NewPassword]"))
                {
                    throw new MissingTokenNewPasswordException();
                }
                // ToDictionary throws ArgumentException if TokenValues repeats a key; a null list
                // starts an empty dictionary.
                var tokens = request.TokenValues?.ToDictionary(t => t.Key, t => t.Value) ?? new Dictionary<string, string>();
                // Only an admin may send the mail to an address of their own choice. For everyone
                // else, and when the admin's EmailAddress token is missing or empty, the user's
                // stored address is used. For example, a non-admin who passes EmailAddress is
                // overridden.
                if (!asAdmin || !tokens.TryGetValue("EmailAddress", out var email) || string.IsNullOrEmpty(email))
                {
                    tokens["EmailAddress"] = user.Email;
                }
                // An address MailAddress cannot parse stops the reset before a password is
                // generated.
                if (!MailAddress.TryCreate(tokens["EmailAddress"], out _))
                {
                    throw new InvalidEmailAddressException();
                }
                // Ten characters drawn by the cryptographic generator from PasswordCharacters.
                var password = RandomNumberGenerator.GetString(PasswordCharacters, 10);
                tokens["NewPassword"] = password;
                // The mail goes out before the new hash is saved, so a failure in Send leaves the
                // old password in place.
                EmailLogic.Send(request.ShopId, request.EmailTemplateName, tokens);
                user.PasswordHash = HashPassword(password);
                db.SubmitChanges();
                return new ResetPasswordResponse();
            }
        }

        public static AuthenticateCustomerResponse AuthenticateCustomer(AuthenticateCustomerRequest request)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var user = db.Users.FirstOrDefault(u => u.ShopId == request.ShopId && u.UserName == request.UserName);
                if (user == null || user.PasswordHash != HashPassword(request.Password))
                {
                    // An unknown user name and a wrong password give the same WrongCredentials
                    // fault.
                    throw FaultsAssembler.MakeUsersFaultException(UsersFault.FaultDetail.WrongCredentials);
                }
                // A user with valid credentials but no customer row in this shop fails here.
                var customer = db.Customers.FirstOrDefault(c => c.ShopId == request.ShopId && c.UserId == user.UserId) ?? throw new RecordNotFoundException<Customer>();
                return new AuthenticateCustomerResponse { Customer = customer };
            }
        }

        public static GetAllCustomerUsersResponse GetAllCustomerUsers(GetAllCustomerUsersRequest request)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Membership in the shop is decided by a customer row in that shop, not by the
                // user's own ShopId.
                var users = db.Users.Where(u => db.Customers.Any(c => c.ShopId == request.ShopId && c.UserId == u.UserId));
                // WithoutSecrets runs the query while the context is still open.
                return new GetAllCustomerUsersResponse { Users = WithoutSecrets(users) };
            }
        }

        public static GetUsersBySearchResponse GetUsersBySearch(GetUsersBySearchRequest request)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // A null search becomes empty, and an empty text matches the shop's users by name.
                var text = request.SearchText ?? string.Empty;
                var users = db.Users.Where(u => u.ShopId == request.ShopId && (u.UserName.Contains(text) || u.Email.Contains(text)));
                return new GetUsersBySearchResponse { Users = WithoutSecrets(users) };
            }
        }

        public static SetCustomerUserResponse SetCustomerUser(SetCustomerUserRequest request)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // The customer's own shop decides which users it may be linked to.
                var customer = db.Customers.Find(request.CustomerId) ?? throw FaultsAssembler.MakeUsersFaultException(UsersFault.FaultDetail.CustomerIdNotValid);
                // A user id that exists only in another shop is refused like an unknown one.
                if (!db.Users.Any(u => u.UserId == request.UserId && u.ShopId == customer.ShopId))
                {
                    throw FaultsAssembler.MakeUsersFaultException(UsersFault.FaultDetail.UserNotFound);
                }
                customer.UserId = request.UserId;
                db.SubmitChanges();
                return new SetCustomerUserResponse();
            }
        }

        public static GetCustomerByPropertyValueResponse GetCustomerByPropertyValue(string propertyItemValue)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Matches the value in any property bag row, across all shops and property names.
                // Which customer comes back when several rows match is not fixed by the query;
                // none gives a null Customer.
                var customer = (from p in db.PropertyBags
                                join c in db.Customers on p.CustomerId equals c.CustomerId
                                where p.Value == propertyItemValue
                                select c).FirstOrDefault();
                return new GetCustomerByPropertyValueResponse { Customer = customer };
            }
        }

        public static List<Role> ReadAllRoles()
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                return db.Roles.OrderBy(r => r.Name).ToList();
            }
        }

        public static List<Role> ReadAdminUserRoles()
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Only roles flagged IsAdmin, sorted by name.
                return db.Roles.Where(r => r.IsAdmin).OrderBy(r => r.Name).ToList();
            }
        }

        public static ReadRolesForUserResponse ReadRolesForUser(ReadRolesForUserRequest request)
        {
            // The user is read in its own context first, then the roles in a second one. A user
            // with no roles gets an empty list.
            var user = GetUserByUserName(request.UserName, request.ShopId) ?? throw FaultsAssembler.MakeUsersFaultException(UsersFault.FaultDetail.UserNotFound);
            using (var db = new TelravexCommerceServerDataContext())
            {
                var roles = (from ur in db.UserRoles
                             join r in db.Roles on ur.RoleId equals r.RoleId
                             where ur.UserId == user.UserId
                             orderby r.Name
                             select r).ToList();
                return new ReadRolesForUserResponse { Roles = roles };
            }
        }

        public static AddRoleToUserResponse AddRoleToUser(AddRoleToUserRequest request)
        {
            var user = GetUserByUserName(request.UserName, request.ShopId) ?? throw FaultsAssembler.MakeUsersFaultException(UsersFault.FaultDetail.UserNotFound);
            // Set from the user's shop before AddUserToRoles, which does not set it itself.
            Roles.ApplicationName = user.ShopId.ToString();
            AddUserToRoles(user.UserName, new List<string> { request.Role });
            return new AddRoleToUserResponse();
        }

        public static RemoveRoleFromUserResponse RemoveRoleFromUser(RemoveRoleFromUserRequest request)
        {
            var user = GetUserByUserName(request.UserName, request.ShopId) ?? throw FaultsAssembler.MakeUsersFaultException(UsersFault.FaultDetail.UserNotFound);
            Roles.ApplicationName = user.ShopId.ToString();
            RemoveUserFromRoles(user.UserName, new List<string> { request.Role });
            return new RemoveRoleFromUserResponse();
        }

        public static void AddUserToRoles(string userName, List<string> roles)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Every name must exist in the Roles table, looked up by name alone. One unknown
                // name rejects the whole list, and nothing is added.
                if (roles.Any(name => !db.Roles.Any(r => r.Name == name)))
                {
                    throw FaultsAssembler.MakeUsersFaultException(UsersFault.FaultDetail.InvalidRole);
                }
            }
            // Runs after the context is disposed; the provider writes through its own storage.
            Roles.AddUserToRoles(userName, roles.ToArray());
        }

        /// <summary>
        /// Unlike AddUserToRoles, it does not check role names first. Callers must set
        /// Roles.ApplicationName beforehand.
        /// </summary>
        public static void RemoveUserFromRoles(string userName, List<string> roles)
        {
            Roles.RemoveUserFromRoles(userName, roles.ToArray());
        }

        private static List<User> WithoutSecrets(IQueryable<User> users)
        {
            // The projection copies only id, shop, name, email and question into fresh User
            // objects, so both hashes stay unset. Sorting happens before the list is built inside
            // the caller's open context.
            return users
                .OrderBy(u => u.UserName)
                .Select(u => new User { UserId = u.UserId, ShopId = u.ShopId, UserName = u.UserName, Email = u.Email, SecretQuestion = u.SecretQuestion })
                .ToList();
        }
    }
}

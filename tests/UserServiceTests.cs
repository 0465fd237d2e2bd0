/*
 * Tests the user service. It covers secret questions, self-service and admin password resets that
 * mail the new password, customer authentication, linking users to customers, user search,
 * property bags, and roles with their per-shop assignments. AddUser writes a user row directly,
 * and with asCustomer it also writes a Customer row linked by UserId. AddTemplate stores the
 * EmailTemplate configuration that the reset calls name. Mail is checked by pointing
 * EmailLogic.PickupDirectory at a new temp folder and reading the file written there. Each test
 * uses its own shop ids and names.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Text.RegularExpressions;
using Telravex.Acs.Dal;
using Telravex.Acs.Dto;
using Telravex.Acs.Services;
using Telravex.Acs.Services.Faults;
using Telravex.Acs.Services.Messages.Users;
using Xunit;

namespace Telravex.Acs.Tests
{
    public class UserServiceTests
    {
        private readonly UserService service = new UserService();

        private static User AddUser(long shopId, string userName, string password, bool asCustomer, string answer = null)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Password and answer are stored as UsersLogic.HashPassword values, so the service
                // can check plain text against them.
                var user = new User { ShopId = shopId, UserName = userName, Email = userName + "@example.com", PasswordHash = UsersLogic.HashPassword(password), SecretQuestion = "Pet?", SecretAnswerHash = answer == null ? null : UsersLogic.HashPassword(answer) };
                db.Users.Add(user);
                db.SubmitChanges();
                if (asCustomer)
                {
                    // FirstName is set to the user name, which the authentication test reads back.
                    db.Customers.Add(new Customer { ShopId = shopId, UserId = user.UserId, FirstName = userName, Email = user.Email, DateCreated = DateTime.UtcNow });
                    db.SubmitChanges();
                }
                return user;
            }
        }

        /// <summary>
        /// Stores the template as an EmailTemplate configuration keyed by name within the shop. The
        /// reset calls fill its bracketed tokens, such as [Name] and [NewPassword].
        /// </summary>
        private static void AddTemplate(long shopId, string name, string body)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                db.ShopConfigurations.Add(new ShopConfiguration { ShopId = shopId, Type = "EmailTemplate", Key = name, Value = body });
                db.SubmitChanges();
            }
        }

        /// <summary>
        /// Passes only for a FaultException carrying UsersFault, and returns its detail code.
        /// </summary>
        private static UsersFault.FaultDetail Fault(Action call)
        {
            return Assert.Throws<FaultException<UsersFault>>(call).Detail.Detail;
        }

        [Fact]
        public void ChangesAndReadsTheSecretQuestion()
        {
            AddUser(400, "usr400", "secret", false);

            // Changing the question needs the right password. The new question then reads back for
            // that shop.
            service.ChangeSecretQuestion(new ChangeSecretQuestionRequest { ShopId = 400, UserName = "usr400", Password = "secret", SecretQuestion = "Town?", SecretAnswer = "Leeds" });
            Assert.Equal("Town?", service.GetSecretQuestionByUserName(new GetSecretQuestionByUserNameRequest { ShopId = 400, UserName = "usr400" }).SecretQuestion);

            // A wrong password gives WrongPassword.
            Assert.Equal(UsersFault.FaultDetail.WrongPassword, Fault(() => service.ChangeSecretQuestion(new ChangeSecretQuestionRequest { ShopId = 400, UserName = "usr400", Password = "wrong", SecretQuestion = "Q", SecretAnswer = "A" })));
            // usr400 exists only in shop 400, so asking in shop 401 gives WrongCredentials.
            Assert.Equal(UsersFault.FaultDetail.WrongCredentials, Fault(() => service.GetSecretQuestionByUserName(new GetSecretQuestionByUserNameRequest { ShopId = 401, UserName = "usr400" })));
        }

        [Fact]
        public void ResetsAPasswordAndMailsTheNewOne()
        {
            // The folder does not exist yet, so its appearance shows that a mail was written.
            var mail = Path.Combine(Path.GetTempPath(), "acs-mail-" + Guid.NewGuid().ToString("N"));
            EmailLogic.PickupDirectory = mail;
            AddUser(402, "usr402", "old", true, "Rex");
            AddTemplate(402, "Reset402", "Hello [Name], your new password is [NewPassword].");
            AddTemplate(402, "NoToken402", "Hello [Name].");
            // The Name token fills the greeting. The EmailAddress token is passed too, but the
            // mail goes to the user's stored address, as checked below.
            var tokens = new List<TokenValue> { new TokenValue { Key = "Name", Value = "Ann" }, new TokenValue { Key = "EmailAddress", Value = "ann@example.com" } };

            // A wrong answer, an unknown user name, and a template without [NewPassword] each
            // fail. None of them writes mail, because the pickup folder is still absent
            // afterwards.
            Assert.Equal(UsersFault.FaultDetail.WrongAnswer, Fault(() => service.ResetPassword(new ResetPasswordRequest { ShopId = 402, UserName = "usr402", Answer = "Tom", EmailTemplateName = "Reset402", TokenValues = tokens })));
            Assert.Equal(UsersFault.FaultDetail.WrongCredentials, Fault(() => service.ResetPassword(new ResetPasswordRequest { ShopId = 402, UserName = "nobody402", Answer = "Rex", EmailTemplateName = "Reset402", TokenValues = tokens })));
            Assert.Equal(UsersFault.FaultDetail.MissingTokenNewPassword, Fault(() => service.ResetPassword(new ResetPasswordRequest { ShopId = 402, UserName = "usr402", Answer = "Rex", EmailTemplateName = "NoToken402", TokenValues = tokens })));
            Assert.False(Directory.Exists(mail));

            service.ResetPassword(new ResetPasswordRequest { ShopId = 402, UserName = "usr402", Answer = "Rex", EmailTemplateName = "Reset402", TokenValues = tokens });
            // Exactly one mail file exists after the successful reset.
            var text = File.ReadAllText(Assert.Single(Directory.GetFiles(mail)));
            Assert.Contains("usr402@example.com", text);
            Assert.DoesNotContain("ann@example.com", text);
            // Pulls the generated password out of the filled template text. The pattern captures
            // it only if it is made of word characters.
            var password = Regex.Match(text, @"Hello Ann, your new password is (\w+)\.").Groups[1].Value;
            Assert.NotEmpty(password);
            // The new password authenticates, and the old one now gives WrongCredentials.
            Assert.Equal(402, service.AuthenticateCustomer(new AuthenticateCustomerRequest { ShopId = 402, UserName = "usr402", Password = password }).Customer.ShopId);
            Assert.Equal(UsersFault.FaultDetail.WrongCredentials, Fault(() => service.AuthenticateCustomer(new AuthenticateCustomerRequest { ShopId = 402, UserName = "usr402", Password = "old" })));
        }

        [Fact]
        public void AdminResetNeedsNoAnswerMailsTheUserAndHonoursTheRole()
        {
            var mail = Path.Combine(Path.GetTempPath(), "acs-mail-" + Guid.NewGuid().ToString("N"));
            EmailLogic.PickupDirectory = mail;
            AddUser(403, "usr403", "old", false);
            AddTemplate(403, "Reset403", "New password: [NewPassword]");
            // Role403 exists, but usr403 is not in it yet, so the first admin reset fails with an
            // UnexpectedFault.
            service.CreateRole(new CreateRoleRequest { Role = "Role403" });

            Assert.Throws<FaultException<UnexpectedFault>>(() => service.ResetPasswordAsAdmin(new ResetPasswordAsAdminRequest { ShopId = 403, UserName = "usr403", Role = "Role403", EmailTemplateName = "Reset403" }));
            service.AddRoleToUser(new AddRoleToUserRequest { ShopId = 403, UserName = "usr403", Role = "Role403" });
            // Once the user holds the role, an EmailAddress token that is not an address also
            // fails.
            Assert.Throws<FaultException<UnexpectedFault>>(() => service.ResetPasswordAsAdmin(new ResetPasswordAsAdminRequest { ShopId = 403, UserName = "usr403", Role = "Role403", EmailTemplateName = "Reset403", TokenValues = new List<TokenValue> { new TokenValue { Key = "EmailAddress", Value = "not an address" } } }));
            // Without tokens the admin reset succeeds even though usr403 has no secret answer, and
            // the mail goes to the user's own address.
            service.ResetPasswordAsAdmin(new ResetPasswordAsAdminRequest { ShopId = 403, UserName = "usr403", Role = "Role403", EmailTemplateName = "Reset403" });

            Assert.Contains("usr403@example.com", File.ReadAllText(Assert.Single(Directory.GetFiles(mail))));
            // Leaving out Role and EmailTemplateName fails validation.
            Assert.Throws<FaultException<ValidationFault>>(() => service.ResetPasswordAsAdmin(new ResetPasswordAsAdminRequest { ShopId = 403, UserName = "usr403" }));
        }

        [Fact]
        public void AuthenticatesOnlyACustomerOfTheShop()
        {
            // Both users share the password pw, but only usr404 has a Customer row.
            AddUser(404, "usr404", "pw", true);
            AddUser(404, "staff404", "pw", false);

            // FirstName equals the user name because AddUser copies it there.
            Assert.Equal("usr404", service.AuthenticateCustomer(new AuthenticateCustomerRequest { ShopId = 404, UserName = "usr404", Password = "pw" }).Customer.FirstName);
            // The right user in the wrong shop gives WrongCredentials. A valid user with no
            // customer gives NoAssociatedShopForCustomer.
            Assert.Equal(UsersFault.FaultDetail.WrongCredentials, Fault(() => service.AuthenticateCustomer(new AuthenticateCustomerRequest { ShopId = 405, UserName = "usr404", Password = "pw" })));
            Assert.Equal(UsersFault.FaultDetail.NoAssociatedShopForCustomer, Fault(() => service.AuthenticateCustomer(new AuthenticateCustomerRequest { ShopId = 404, UserName = "staff404", Password = "pw" })));
        }

        [Fact]
        public void LinksAUserToACustomerAndListsCustomerUsers()
        {
            AddUser(406, "usr406", "pw", true);
            var loose = AddUser(406, "loose406", "pw", false);
            var foreign = AddUser(407, "foreign407", "pw", false);
            long customerId;
            // A customer of shop 406 with no user yet, later linked to loose406. Its generated id
            // is copied out before the context closes.
            using (var db = new TelravexCommerceServerDataContext())
            {
                var customer = new Customer { ShopId = 406, FirstName = "New", DateCreated = DateTime.UtcNow };
                db.Customers.Add(customer);
                db.SubmitChanges();
                customerId = customer.CustomerId;
            }

            // Only users tied to a customer are listed, so loose406 is missing at first, and
            // password hashes come back null.
            var users = service.GetAllCustomerUsers(new GetAllCustomerUsersRequest { ShopId = 406 }).Users;
            Assert.Equal("usr406", Assert.Single(users).UserName);
            Assert.Null(users[0].PasswordHash);

            service.SetCustomerUser(new SetCustomerUserRequest { CustomerId = customerId, UserId = loose.UserId });
            // After the link, loose406 is listed before usr406.
            Assert.Equal(new[] { "loose406", "usr406" }, service.GetAllCustomerUsers(new GetAllCustomerUsersRequest { ShopId = 406 }).Users.Select(u => u.UserName));
            // A user of shop 407 cannot be linked to a customer of shop 406. An unknown customer
            // id gives CustomerIdNotValid.
            Assert.Equal(UsersFault.FaultDetail.UserNotFound, Fault(() => service.SetCustomerUser(new SetCustomerUserRequest { CustomerId = customerId, UserId = foreign.UserId })));
            Assert.Equal(UsersFault.FaultDetail.CustomerIdNotValid, Fault(() => service.SetCustomerUser(new SetCustomerUserRequest { CustomerId = long.MaxValue, UserId = loose.UserId })));
        }

        [Fact]
        public void SearchesAShopsUsersByNameOrEmail()
        {
            AddUser(408, "alice408", "pw", false);
            AddUser(408, "bob408", "pw", false);
            AddUser(409, "alice409", "pw", false);

            // ali matches only alice408 within shop 408. example matches both users of shop 408
            // through their email addresses. A request without ShopId fails validation.
            Assert.Equal("alice408", Assert.Single(service.GetUsersBySearch(new GetUsersBySearchRequest { ShopId = 408, SearchText = "ali" }).Users).UserName);
            Assert.Equal(2, service.GetUsersBySearch(new GetUsersBySearchRequest { ShopId = 408, SearchText = "example" }).Users.Count);
            Assert.Throws<FaultException<ValidationFault>>(() => service.GetUsersBySearch(new GetUsersBySearchRequest { SearchText = "ali" }));
        }

        [Fact]
        public void StoresAPropertyBagValueAndFindsTheCustomerByIt()
        {
            AddUser(410, "usr410", "pw", true);
            long customerId;
            using (var db = new TelravexCommerceServerDataContext())
            {
                // The only customer of shop 410 is the one AddUser created for usr410.
                customerId = db.Customers.Single(c => c.ShopId == 410).CustomerId;
            }

            // Stores LegacyId L-410 for the customer, and the value then finds that customer.
            service.CreatePropertyBag(new CreatePropertyBagRequest { CustomerId = customerId, Name = "LegacyId", Value = "L-410" });
            Assert.Equal(customerId, service.GetCustomerByPropertyValue(new GetCustomerByPropertyValueRequest { PropertyItemValue = "L-410" }).Customer.CustomerId);

            // A second value under the same name leaves L-410 finding no customer. An unknown
            // customer id raises an UnexpectedFault.
            service.CreatePropertyBag(new CreatePropertyBagRequest { CustomerId = customerId, Name = "LegacyId", Value = "L-410b" });
            Assert.Null(service.GetCustomerByPropertyValue(new GetCustomerByPropertyValueRequest { PropertyItemValue = "L-410" }).Customer);
            Assert.Throws<FaultException<UnexpectedFault>>(() => service.CreatePropertyBag(new CreatePropertyBagRequest { CustomerId = long.MaxValue, Name = "LegacyId", Value = "x" }));
        }

        [Fact]
        public void MaintainsRolesAndAUsersRoles()
        {
            AddUser(411, "usr411", "pw", false);
            service.CreateRole(new CreateRoleRequest { Role = "Buyer411" });
            // Creating a role whose name already exists gives InvalidRole.
            Assert.Equal(UsersFault.FaultDetail.InvalidRole, Fault(() => service.CreateRole(new CreateRoleRequest { Role = "Buyer411" })));
            using (var db = new TelravexCommerceServerDataContext())
            {
                // An admin role is added straight to the table. GetAdminUserRoles lists it and
                // leaves out Buyer411.
                db.Roles.Add(new Role { Name = "Admin411", IsAdmin = true });
                db.SubmitChanges();
            }
            Assert.Contains("Buyer411", service.GetAllRoles(new GetAllRolesRequest()).Roles.Select(r => r.Name));
            var admin = service.GetAdminUserRoles(new GetAdminUserRolesRequest()).Roles.Select(r => r.Name).ToList();
            Assert.Contains("Admin411", admin);
            Assert.DoesNotContain("Buyer411", admin);

            service.AddRoleToUser(new AddRoleToUserRequest { ShopId = 411, UserName = "usr411", Role = "Buyer411" });
            // An unknown role gives InvalidRole. The right user name asked in shop 412 gives
            // UserNotFound.
            Assert.Equal(UsersFault.FaultDetail.InvalidRole, Fault(() => service.AddRoleToUser(new AddRoleToUserRequest { ShopId = 411, UserName = "usr411", Role = "Nope411" })));
            Assert.Equal(UsersFault.FaultDetail.UserNotFound, Fault(() => service.AddRoleToUser(new AddRoleToUserRequest { ShopId = 412, UserName = "usr411", Role = "Buyer411" })));
            Assert.Equal("Buyer411", Assert.Single(service.ReadRolesForUser(new ReadRolesForUserRequest { ShopId = 411, UserName = "usr411" }).Roles).Name);
            // The association list covers the roles in general and flags only those the user
            // holds.
            var association = service.GetUserRolesForAssociation(new GetUserRolesForAssociationRequest { ShopId = 411, Username = "usr411" }).Roles;
            Assert.True(association.Single(r => r.Name == "Buyer411").IsUserInRole);
            Assert.False(association.Single(r => r.Name == "Admin411").IsUserInRole);

            // A role still held by a user cannot be deleted. After it is removed from usr411, the
            // delete succeeds and the role leaves the list.
            Assert.Equal(UsersFault.FaultDetail.CannotDeleteRole, Fault(() => service.DeleteRole(new DeleteRoleRequest { Role = "Buyer411" })));
            service.RemoveRoleFromUser(new RemoveRoleFromUserRequest { ShopId = 411, UserName = "usr411", Role = "Buyer411" });
            Assert.Empty(service.ReadRolesForUser(new ReadRolesForUserRequest { ShopId = 411, UserName = "usr411" }).Roles);
            service.DeleteRole(new DeleteRoleRequest { Role = "Buyer411" });
            Assert.DoesNotContain("Buyer411", service.GetAllRoles(new GetAllRolesRequest()).Roles.Select(r => r.Name));
        }

        [Fact]
        public void AddsRemovesAndReplacesSeveralRoles()
        {
            AddUser(413, "usr413", "pw", false);
            // The same user name also exists in shop 414, which shows that role membership is kept
            // per shop.
            AddUser(414, "usr413", "pw", false);
            foreach (var role in new[] { "A413", "B413", "C413" })
            {
                service.CreateRole(new CreateRoleRequest { Role = role });
            }
            Func<IEnumerable<string>> roles = () => service.ReadRolesForUser(new ReadRolesForUserRequest { ShopId = 413, UserName = "usr413" }).Roles.Select(r => r.Name);

            service.AddUserToRoles(new AddUserToRolesRequest { ShopId = 413, Username = "usr413", Roles = new List<string> { "A413", "B413" } });
            // Adding B413 a second time leaves the set unchanged and raises no fault.
            service.AddUserToRoles(new AddUserToRolesRequest { ShopId = 413, Username = "usr413", Roles = new List<string> { "B413" } });
            Assert.Equal(new[] { "A413", "B413" }, roles());
            // The shop 414 user gained none of the roles given in shop 413.
            Assert.False(service.GetUserRolesForAssociation(new GetUserRolesForAssociationRequest { ShopId = 414, Username = "usr413" }).Roles.Any(r => r.IsUserInRole));
            // One unknown name fails the whole call, and C413 is not added either, as the
            // unchanged list shows.
            Assert.Equal(UsersFault.FaultDetail.InvalidRole, Fault(() => service.AddUserToRoles(new AddUserToRolesRequest { ShopId = 413, Username = "usr413", Roles = new List<string> { "C413", "Nope413" } })));
            Assert.Equal(new[] { "A413", "B413" }, roles());

            // Removes only the listed role and leaves B413 in place.
            service.RemoveUserFromRoles(new RemoveUserFromRolesRequest { ShopId = 413, Username = "usr413", Roles = new List<string> { "A413" } });
            Assert.Equal(new[] { "B413" }, roles());

            // UpdateUserRoles replaces the whole set: B413 goes, and A413 and C413 come in. An
            // empty list clears every role.
            service.UpdateUserRoles(new UpdateUserRolesRequest { ShopId = 413, Username = "usr413", Roles = new List<string> { "A413", "C413" } });
            Assert.Equal(new[] { "A413", "C413" }, roles());
            service.UpdateUserRoles(new UpdateUserRolesRequest { ShopId = 413, Username = "usr413", Roles = new List<string>() });
            Assert.Empty(roles());
        }
    }
}

namespace Telravex.Acs.Services.Messages.Users
{
    public class UsersFault
    {
        public FaultDetail Detail { get; set; }

        public enum FaultDetail { CannotDeleteRole, CustomerIdNotValid, DuplicateRoleExists, General, InvalidEmailAddress, InvalidPassword, InvalidRole, MissingTokenNewPassword, NoAssociatedShopForCustomer, UserNotFound, UsersAssigned, WrongAnswer, WrongCredentials, WrongPassword }
    }
}

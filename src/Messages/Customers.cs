namespace Telravex.Acs.Services.Messages.Customers
{
    public class CustomersFault
    {
        public FaultDetail Detail { get; set; }

        public enum FaultDetail { CannotDeleteCustomer, CustomerNotFound, DuplicateUsername, InvalidRole, InvalidRoleForShop, InvalidShopId, ShopNotFound, Unknown, UserAlreadyExist }
    }
}

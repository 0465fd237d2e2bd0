namespace Telravex.Acs.Services.Messages.ShoppingCarts
{
    public class ShoppingCartsFault
    {
        public FaultDetail Detail { get; set; }

        public enum FaultDetail { AffiliateNotFound, CustomerNotFound, ShoppingCartAlreadyAssignedToCustomer, ShoppingCartLineItemNotFound, ShoppingCartNotFound }
    }
}

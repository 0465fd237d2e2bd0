namespace Telravex.Acs.Services.Messages.Orders
{
    public class OrdersFault
    {
        public FaultDetail Detail { get; set; }

        public enum FaultDetail { ShoppingCartNotFound }
    }
}

namespace Telravex.Acs.Services.Messages.ProductTyping
{
    public class ProductTypeFault
    {
        public FaultDetail Detail { get; set; }

        public enum FaultDetail { AlreadyUsedInProducts, ProductTypeFieldAlreadyUsed }
    }
}

namespace Telravex.Acs.Services.Messages.ShippingMethodPrices
{
    public class ShippingMethodPriceFault
    {
        public FaultDetail Detail { get; set; }

        public enum FaultDetail { CurrencyNotFound, NoForiegnKey }
    }
}

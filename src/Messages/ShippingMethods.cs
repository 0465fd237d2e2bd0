namespace Telravex.Acs.Services.Messages.ShippingMethods
{
    public class ShippingMethodFault
    {
        public FaultDetail Detail { get; set; }

        public enum FaultDetail { CarrierNotFound, CurrencyNotFound, ShippingMethodNotFound, ShopNotFound }
    }
}

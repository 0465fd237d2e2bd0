namespace Telravex.Acs.Services.Messages.ProductPrices
{
    public class ProductPricesFault
    {
        public FaultDetail Detail { get; set; }

        public enum FaultDetail { CurrencyCodeAlreadyExist, CurrencyNotFound, NoForiegnKey, ProductNotFound, ProductPriceAlreadyExists }
    }
}

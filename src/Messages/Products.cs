namespace Telravex.Acs.Services.Messages.Products
{
    public class ProductsFault
    {
        public FaultDetail Detail { get; set; }

        public enum FaultDetail { CurrencyDoesNotExist, CurrencyNotFound, InvalidLanguage, LanguageNotFound, NotFound, ProductNotFound, ShopNotFound }
    }
}

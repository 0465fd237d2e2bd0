namespace Telravex.Acs.Services.Messages.ProductVariations
{
    public class ProductVariationsFault
    {
        public FaultDetail Detail { get; set; }

        public enum FaultDetail { CurrencyNotFound, LookupFailure, ProductVariationAlreadyExists, ProductVariationNotFound, ProductVariationsAlreadyExist, ProductVariationsNotFound }
    }
}

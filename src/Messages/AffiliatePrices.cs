namespace Telravex.Acs.Services.Messages.AffiliatePrices
{
    public class AffiliatePricesFault
    {
        public FaultDetail Detail { get; set; }

        public enum FaultDetail { CurrencyNotFound, NoForiegnKey, ProductNotFound }
    }
}

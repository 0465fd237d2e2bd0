namespace Telravex.Acs.Services.Messages.Shops
{
    public class ShopsFault
    {
        public FaultDetail Detail { get; set; }

        public enum FaultDetail { DefaultLocaleTranslationNotDefined, ShopNotFound }
    }
}

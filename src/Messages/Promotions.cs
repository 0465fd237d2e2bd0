namespace Telravex.Acs.Services.Messages.Promotions
{
    public class PromotionsFault
    {
        public PromotionsFault(FaultDetail detail)
        {
            Detail = detail;
        }

        public FaultDetail Detail { get; set; }

        public enum FaultDetail { }
    }
}

/*
 * Holds an applied promotion code and a fault whose Detail is passed to its constructor.
 */
namespace Telravex.Acs.Services.Messages.Promotions
{
    public class AppliedPromotion
    {
        public string Code { get; set; }
    }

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

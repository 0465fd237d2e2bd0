namespace Telravex.Acs.Services.Messages.Discounts
{
    public class DiscountsFault
    {
        public DiscountsFault()
        {
        }

        public DiscountsFault(FaultDetail detail)
        {
            Detail = detail;
        }

        public FaultDetail Detail { get; set; }

        public enum FaultDetail { DiscountInUse, ServerError }
    }
}

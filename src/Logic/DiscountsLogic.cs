namespace Telravex.Acs.Services
{
    using System.Linq;
    using Telravex.Acs.Dal;

    public static class DiscountsLogic
    {
        public static bool IsDiscountInUse(long discountId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                return db.OrderDetails.Any(d => d.DiscountId == discountId);
            }
        }
    }
}

/*
 * Shipping methods per shop and carrier, their per-currency prices, and labels stored against
 * shipments, all registered on the shared data context.
 */
namespace Telravex.Acs.Dal
{
    using Microsoft.EntityFrameworkCore;

    public class ShippingMethod
    {
        public long ShippingMethodId { get; set; }
        public long ShopId { get; set; }
        public long CarrierId { get; set; }
        public string Name { get; set; }
        public bool IsActive { get; set; }
    }

    public class ShippingMethodPrice
    {
        public long ShippingMethodPriceId { get; set; }
        public long ShippingMethodId { get; set; }
        public long CurrencyId { get; set; }
        public decimal Price { get; set; }
    }

    public class ShippingLabel
    {
        public long ShippingLabelId { get; set; }
        public long ShipmentId { get; set; }
        public string LabelId { get; set; }
        /// <summary>
        /// OrderReadBySearch checks this field as well as Shipment.TrackingNumber, so a number that
        /// exists only on a label still finds its order.
        /// </summary>
        public string TrackingNumber { get; set; }
        /// <summary>
        /// Holds the label content as a string, whatever form the caller stores.
        /// </summary>
        public string Label { get; set; }
    }

    public partial class TelravexCommerceServerDataContext
    {
        public DbSet<ShippingMethod> ShippingMethods { get; set; }
        public DbSet<ShippingMethodPrice> ShippingMethodPrices { get; set; }
        public DbSet<ShippingLabel> ShippingLabels { get; set; }
    }
}

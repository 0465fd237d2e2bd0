/*
 * Shipping method of a shop and carrier, with an active flag and a price per currency; the method
 * itself has no validation attributes.
 */
namespace Telravex.Acs.Dto.ShippingMethods
{
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;

    public class ShippingMethod
    {
        public long ShippingMethodId { get; set; }
        public long ShopId { get; set; }
        public long CarrierId { get; set; }
        public string Name { get; set; }
        public bool IsActive { get; set; }
        public List<ShippingMethodPrice> Prices { get; set; }
    }

    public class ShippingMethodPrice
    {
        /// <summary>
        /// Each price needs a non-empty currency code.
        /// </summary>
        [Required] public string CurrencyCode { get; set; }
        public decimal Price { get; set; }
    }
}

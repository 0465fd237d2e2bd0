/*
 * Request, response and fault types for managing one shipping method's price per currency, keyed
 * by the pair of shipping method id and currency code; the read responses hand back
 * ShippingMethodPrice objects. The DataAnnotations attributes act only when something validates
 * the object, and Validator.TryValidateObject checks Range only when validateAllProperties is
 * true.
 */
namespace Telravex.Acs.Services.Messages.ShippingMethodPrices
{
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using Telravex.Acs.Dal;

    public class AddShippingMethodPriceRequest
    {
        /// <summary>
        /// Range(1, long.MaxValue) binds to the double overload, because long.MaxValue cannot
        /// convert to int. An id of 0 or -3 fails and 1 passes.
        /// </summary>
        [Range(1, long.MaxValue)] public long ShippingMethodId { get; set; }
        [Required] public string CurrencyCode { get; set; }
        /// <summary>
        /// Price has no Range, so zero and negative amounts pass validation.
        /// </summary>
        public decimal Price { get; set; }
    }

    public class AddShippingMethodPriceResponse
    {
        public long ShippingMethodPriceId { get; set; }
    }

    public class UpdateShippingMethodPriceByShippingMethodAndCurrencyRequest
    {
        [Range(1, long.MaxValue)] public long ShippingMethodId { get; set; }
        [Required] public string CurrencyCode { get; set; }
        public decimal Price { get; set; }
    }

    public class UpdateShippingMethodPriceByShippingMethodAndCurrencyResponse
    {
    }

    public class RemoveShippingMethodPriceByShippingMethodAndCurrencyRequest
    {
        [Range(1, long.MaxValue)] public long ShippingMethodId { get; set; }
        [Required] public string CurrencyCode { get; set; }
    }

    public class RemoveShippingMethodPriceByShippingMethodAndCurrencyResponse
    {
    }

    public class GetShippingMethodPricesByShippingMethodRequest
    {
        [Range(1, long.MaxValue)] public long ShippingMethodId { get; set; }
    }

    public class GetShippingMethodPricesByShippingMethodResponse
    {
        public List<ShippingMethodPrice> ShippingMethodPrices { get; set; }
    }

    public class GetShippingMethodPriceByCurrencyRequest
    {
        [Range(1, long.MaxValue)] public long ShippingMethodId { get; set; }
        [Required] public string CurrencyCode { get; set; }
    }

    public class GetShippingMethodPriceByCurrencyResponse
    {
        public ShippingMethodPrice ShippingMethodPrice { get; set; }
    }

    public class ShippingMethodPriceFault
    {
        public FaultDetail Detail { get; set; }

        public enum FaultDetail { CurrencyNotFound, NoForiegnKey }
    }
}

/*
 * Request, response and fault types for shipping method create, update, delete and get, for
 * lookups by shop or carrier with or without a currency code, and for the shipping labels of a
 * shipment. Labels use Dal.ShippingLabel, which C# resolves by searching the enclosing namespaces
 * outward for a Dal namespace.
 */
namespace Telravex.Acs.Services.Messages.ShippingMethods
{
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using Telravex.Acs.Dto.ShippingMethods;

    public class CreateShippingMethodRequest
    {
        [Range(1, long.MaxValue)] public long ShopId { get; set; }
        [Range(1, long.MaxValue)] public long CarrierId { get; set; }
        [Required] public string Name { get; set; }
        public bool IsActive { get; set; }
        /// <summary>
        /// Prices is not Required, so it may be null or empty. This ShippingMethodPrice is the
        /// Telravex.Acs.Dto.ShippingMethods type, not the Dal one used by the price messages.
        /// </summary>
        public List<ShippingMethodPrice> Prices { get; set; }
    }

    public class CreateShippingMethodResponse
    {
        public long ShippingMethodId { get; set; }
    }

    public class UpdateShippingMethodRequest
    {
        [Range(1, long.MaxValue)] public long ShippingMethodId { get; set; }
        [Range(1, long.MaxValue)] public long CarrierId { get; set; }
        [Required] public string Name { get; set; }
        public bool IsActive { get; set; }
    }

    public class UpdateShippingMethodResponse
    {
    }

    public class DeleteShippingMethodRequest
    {
        [Range(1, long.MaxValue)] public long ShippingMethodId { get; set; }
    }

    public class DeleteShippingMethodResponse
    {
    }

    public class GetShippingMethodRequest
    {
        [Range(1, long.MaxValue)] public long ShippingMethodId { get; set; }
    }

    public class GetShippingMethodResponse
    {
        public ShippingMethod ShippingMethod { get; set; }
    }

    public class GetShippingMethodsByShopRequest
    {
        /// <summary>
        /// Unlike most ids in these messages, ShopId has no Range, so 0 passes validation. The same
        /// holds for CarrierId in the carrier queries below.
        /// </summary>
        public long ShopId { get; set; }
    }

    public class GetActiveShippingMethodsByShopAndCurrencyRequest
    {
        public long ShopId { get; set; }
        [Required] public string CurrencyCode { get; set; }
    }

    public class GetShippingMethodsByCarrierRequest
    {
        public long CarrierId { get; set; }
    }

    public class GetActiveShippingMethodsByCarrierAndCurrencyRequest
    {
        public long CarrierId { get; set; }
        [Required] public string CurrencyCode { get; set; }
    }

    public class GetShippingMethodsResponse
    {
        public List<ShippingMethod> ShippingMethods { get; set; }
    }

    public class GetActiveShippingMethodsByShopWitheShipRequest
    {
        public long ShopId { get; set; }
    }

    public class GetActiveShippingMethodsByShopWitheShipResponse
    {
        public List<ShippingMethod> ShippingMethods { get; set; }
        /// <summary>
        /// EShipServices is a separate list of strings, not tied by index or key to
        /// ShippingMethods.
        /// </summary>
        public List<string> EShipServices { get; set; }
    }

    public class GeteShipLabelsByShipmentFromeShipRequest
    {
        [Range(1, long.MaxValue)] public long ShipmentId { get; set; }
        /// <summary>
        /// On a string, Required also rejects an empty or whitespace-only value, since
        /// AllowEmptyStrings defaults to false.
        /// </summary>
        [Required] public string ServiceName { get; set; }
    }

    public class GeteShipLabelsByShipmentFromeShipResponse
    {
        public List<Dal.ShippingLabel> ShippingLabels { get; set; }
    }

    public class SaveShipLabelsByShipmentRequest
    {
        [Range(1, long.MaxValue)] public long ShipmentId { get; set; }
        /// <summary>
        /// Required rejects only a null list; an empty list passes.
        /// </summary>
        [Required] public List<Dal.ShippingLabel> ShippingLabels { get; set; }
    }

    public class SaveShipLabelsByShipmentResponse
    {
    }

    public class GetShipLabelsByShipmentRequest
    {
        [Range(1, long.MaxValue)] public long ShipmentId { get; set; }
    }

    public class GetShipLabelsByShipmentResponse
    {
        public List<Dal.ShippingLabel> ShippingLabels { get; set; }
    }

    public class ShippingMethodFault
    {
        public FaultDetail Detail { get; set; }

        /// <summary>
        /// The fault holds no message text, only one of these five codes.
        /// </summary>
        public enum FaultDetail { CarrierNotFound, CurrencyNotFound, ShipmentNotFound, ShippingMethodNotFound, ShopNotFound }
    }
}

/*
 * Order shapes: Order is the placement request with shipping and billing contacts and card
 * details, while OrderDetail and OrderLineItem describe a stored order with its lines, shipments
 * and payments.
 */
namespace Telravex.Acs.Dto.Orders
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using Telravex.Acs.Dto.Contacts;

    public class Order
    {
        [Range(1, long.MaxValue)] public long ShopId { get; set; }
        /// <summary>
        /// ShopId and ShoppingCartId must both be 1 or more, and CurrencyCode must be non-empty.
        /// </summary>
        [Range(1, long.MaxValue)] public long ShoppingCartId { get; set; }
        /// <summary>
        /// Nullable, so an order can be placed without a customer id.
        /// </summary>
        public long? CustomerId { get; set; }
        [Required] public string CurrencyCode { get; set; }
        public string Language { get; set; }
        public string Notes { get; set; }
        public Contact ShippingInfo { get; set; }
        public BillingInfo BillingInfo { get; set; }
    }

    /// <summary>
    /// Billing contact plus card fields; expiry month and year are plain ints with no range
    /// attributes.
    /// </summary>
    public class BillingInfo
    {
        public Contact Contact { get; set; }
        public string CardHolderName { get; set; }
        public string CardType { get; set; }
        public string CardNumber { get; set; }
        public int ExpiryMonth { get; set; }
        public int ExpiryYear { get; set; }
    }

    public class OrderDetail
    {
        public long OrderId { get; set; }
        public string ExternalId { get; set; }
        public long ShopId { get; set; }
        public long? CustomerId { get; set; }
        public DateTime OrderDate { get; set; }
        public string OrderStatus { get; set; }
        public string CurrencyCode { get; set; }
        public decimal Total { get; set; }
        public string Notes { get; set; }
        public Contact ShippingContact { get; set; }
        public Contact BillingContact { get; set; }
        /// <summary>
        /// Shipments and payments are data-layer entities, not DTOs.
        /// </summary>
        public List<Dal.Shipment> Shipments { get; set; }
        public List<Dal.Payment> Payments { get; set; }
        public List<OrderLineItem> LineItems { get; set; }
    }

    public class OrderLineItem
    {
        public long Id { get; set; }
        public long ProductId { get; set; }
        public string Name { get; set; }
        public int Quantity { get; set; }
        public decimal Price { get; set; }
        /// <summary>
        /// Carried as its own value, not computed here from Quantity and Price.
        /// </summary>
        public decimal Total { get; set; }
        public string Status { get; set; }
        public int AvailableDownloads { get; set; }
    }
}

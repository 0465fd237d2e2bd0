/*
 * Request and reply shapes for order operations: create, update, list and search orders, send
 * order emails, update line items and the UpdateDigitalDownloadAvialableLimit call, read tax rates
 * and daily totals, and replace shipping or billing contacts. Only UpdateOrderRequest.OrderId and
 * GetOrdersRequest.CustomerId are range-checked. [Range(1, long.MaxValue)] fails for the default
 * 0, so every other id here passes validation at 0.
 */
namespace Telravex.Acs.Services.Messages.Orders
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using Telravex.Acs.Dto.Contacts;
    using Telravex.Acs.Dto.Orders;

    public class CreateOrderRequest
    {
        /// <summary>
        /// [Required] only checks that Order is non-null. Validator does not descend into the
        /// nested Order's own attributes.
        /// </summary>
        [Required] public Order Order { get; set; }
    }

    public class CreateOrderResponse
    {
        public long OrderId { get; set; }
    }

    public class UpdateOrderRequest
    {
        [Range(1, long.MaxValue)] public long OrderId { get; set; }
        /// <summary>
        /// Notes and OrderStatus are plain strings without validation, so null or any status text
        /// passes. The reply carries only an OrderId.
        /// </summary>
        public string Notes { get; set; }
        public string OrderStatus { get; set; }
    }

    public class UpdateOrderResponse
    {
        public long OrderId { get; set; }
    }

    public class GetOrdersRequest
    {
        [Range(1, long.MaxValue)] public long CustomerId { get; set; }
        /// <summary>
        /// Unlike CustomerId, ShopId has no range check, so a request with ShopId left at 0 still
        /// validates.
        /// </summary>
        public long ShopId { get; set; }
    }

    public class GetOrdersResponse
    {
        public List<OrderSummary> Orders { get; set; }
    }

    /// <summary>
    /// Flat row shared by the customer listing and the search reply. OrderDate is nullable, and the
    /// currency of OrderAmount travels separately in OrderCurrency.
    /// </summary>
    public class OrderSummary
    {
        public long Id { get; set; }
        public string ExternalId { get; set; }
        public decimal OrderAmount { get; set; }
        public string OrderCurrency { get; set; }
        public DateTime? OrderDate { get; set; }
        public string OrderStatus { get; set; }
        public long CustomerId { get; set; }
        public string CustomerName { get; set; }
    }

    /// <summary>
    /// No field has a validation attribute. DateFrom and DateTo are non-nullable, so when unset
    /// they hold DateTime.MinValue rather than null, and unset PageNumber and RowsPerPage hold 0.
    /// </summary>
    public class GetOrdersBySearchRequest
    {
        public long OrderNumber { get; set; }
        public long ShopId { get; set; }
        public string BillingLastName { get; set; }
        public string EmailAddress { get; set; }
        public string TrackingNumber { get; set; }
        public string OrderStatusName { get; set; }
        public string ProductName { get; set; }
        public DateTime DateFrom { get; set; }
        public DateTime DateTo { get; set; }
        public string SortBy { get; set; }
        public string SortOrder { get; set; }
        public int PageNumber { get; set; }
        public int RowsPerPage { get; set; }
    }

    public class GetOrdersBySearchResponse
    {
        public List<OrderSummary> Orders { get; set; }
        /// <summary>
        /// If TotalRowCount counts all matches rather than the returned page, a caller can derive
        /// the page count: 45 rows at RowsPerPage 20 rounds up to 3 pages.
        /// </summary>
        public int TotalRowCount { get; set; }
    }

    public class UpdateDigitalDownloadAvialableLimitRequest
    {
        public long OrderDetailId { get; set; }
    }

    public class UpdateDigitalDownloadAvialableLimitResponse
    {
    }

    public class GetTodaysOrderStatsRequest
    {
        public long ShopId { get; set; }
    }

    public class GetTodaysOrderStatsResponse
    {
        public int OrderCount { get; set; }
        public int ItemCount { get; set; }
        public decimal OrderTotal { get; set; }
    }

    public class SendOrderEmailRequest
    {
        public long OrderId { get; set; }
        public string TemplateName { get; set; }
        public string Language { get; set; }
    }

    public class SendOrderEmailResponse
    {
    }

    /// <summary>
    /// Same shape as SendOrderEmailRequest plus an explicit EmailAddress, so this message names its
    /// recipient while the other does not.
    /// </summary>
    public class EmailWarehouseAboutOrderRequest
    {
        public long OrderId { get; set; }
        public string TemplateName { get; set; }
        public string Language { get; set; }
        public string EmailAddress { get; set; }
    }

    public class EmailWarehouseAboutOrderResponse
    {
    }

    public class GetOrderDetailsRequest
    {
        public long OrderId { get; set; }
        public string Language { get; set; }
    }

    public class GetOrderDetailsResponse
    {
        public OrderDetail OrderDetail { get; set; }
    }

    public class GetOrderLineItemsRequest
    {
        public long OrderId { get; set; }
        public string Language { get; set; }
    }

    public class GetOrderLineItemsResponse
    {
        public List<OrderLineItem> OrderLineItems { get; set; }
    }

    public class GetOrderByIdAndEmailRequest
    {
        public long OrderId { get; set; }
        public string EmailAddress { get; set; }
        public string Language { get; set; }
    }

    public class GetOrderByIdAndEmailResponse
    {
        public OrderDetail OrderDetail { get; set; }
    }

    public class UpdateLineItemStatusRequest
    {
        public long OrderDetailId { get; set; }
        public string Status { get; set; }
    }

    public class UpdateLineItemStatusResponse
    {
    }

    public class ProcessOrderRequest
    {
        public long OrderId { get; set; }
        public Order Order { get; set; }
    }

    public class GetTaxRateForOrderRequest
    {
        public long OrderId { get; set; }
    }

    public class GetTaxRateForOrderResponse
    {
        public decimal TaxRate { get; set; }
    }

    /// <summary>
    /// Contact replacements are addressed through the owning record: shipping by ShipmentId and
    /// billing by PaymentId. Each reply returns a ContactId.
    /// </summary>
    public class UpdateShippingContactRequest
    {
        public Contact Contact { get; set; }
        public long ShipmentId { get; set; }
    }

    public class UpdateShippingContactResponse
    {
        public long ContactId { get; set; }
    }

    public class UpdateBillingContactRequest
    {
        public Contact Contact { get; set; }
        public long PaymentId { get; set; }
    }

    public class UpdateBillingContactResponse
    {
        public long ContactId { get; set; }
    }

    /// <summary>
    /// Detail defaults to ShoppingCartNotFound, the enum's only member and value 0, so a fault
    /// built without setting Detail still reports that case.
    /// </summary>
    public class OrdersFault
    {
        public FaultDetail Detail { get; set; }

        public enum FaultDetail { ShoppingCartNotFound }
    }
}

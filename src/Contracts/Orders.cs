/*
 * WCF contract for orders: creation, updates, searches, daily stats, e-mails, details, line items,
 * tax rate and contact changes. CreateOrderRequest here comes from the Orders message namespace,
 * which is distinct from the ERP integration type of the same name.
 */
namespace Telravex.Acs.Services
{
    using System.ServiceModel;
    using Telravex.Acs.EntityServices;
    using Telravex.Acs.Services.Messages.Orders;

    [ServiceContract(Namespace = Namespaces.EntityServices)]
    public interface IOrderService
    {
        [OperationContract] CreateOrderResponse CreateOrder(CreateOrderRequest request);
        [OperationContract] UpdateOrderResponse UpdateOrder(UpdateOrderRequest request);
        [OperationContract] GetOrdersResponse GetOrders(GetOrdersRequest request);
        [OperationContract] GetOrdersBySearchResponse GetOrdersBySearch(GetOrdersBySearchRequest request);
        [OperationContract] UpdateDigitalDownloadAvialableLimitResponse UpdateDigitalDownloadAvialableLimit(UpdateDigitalDownloadAvialableLimitRequest request);
        [OperationContract] GetTodaysOrderStatsResponse GetTodaysOrderStats(GetTodaysOrderStatsRequest request);
        /// <summary>
        /// Two e-mail operations follow, one named for the order and one for the warehouse, each
        /// with its own message pair.
        /// </summary>
        [OperationContract] SendOrderEmailResponse SendOrderEmail(SendOrderEmailRequest request);
        [OperationContract] EmailWarehouseAboutOrderResponse EmailWarehouseAboutOrder(EmailWarehouseAboutOrderRequest request);
        /// <summary>
        /// GetOrderDetails and GetOrderDetailsAdmin share request and response types, so only the
        /// operation name separates them.
        /// </summary>
        [OperationContract] GetOrderDetailsResponse GetOrderDetails(GetOrderDetailsRequest request);
        [OperationContract] GetOrderDetailsResponse GetOrderDetailsAdmin(GetOrderDetailsRequest request);
        [OperationContract] GetOrderLineItemsResponse GetOrderLineItems(GetOrderLineItemsRequest request);
        [OperationContract] GetOrderByIdAndEmailResponse GetOrderByIdAndEmail(GetOrderByIdAndEmailRequest request);
        [OperationContract] UpdateLineItemStatusResponse UpdateLineItemStatus(UpdateLineItemStatusRequest request);
        /// <summary>
        /// Returns void without being marked one-way, so callers wait for completion and still
        /// receive faults.
        /// </summary>
        [OperationContract] void ProcessOrder(ProcessOrderRequest request);
        [OperationContract] GetTaxRateForOrderResponse GetTaxRateForOrder(GetTaxRateForOrderRequest request);
        /// <summary>
        /// Shipping and billing contacts are updated by separate operations.
        /// </summary>
        [OperationContract] UpdateShippingContactResponse UpdateShippingContact(UpdateShippingContactRequest request);
        [OperationContract] UpdateBillingContactResponse UpdateBillingContact(UpdateBillingContactRequest request);
    }
}

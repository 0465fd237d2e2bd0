/*
 * Messages for recurring orders and items. They run the recurring batch for a shop, list recurring
 * orders by customer or parent order, fetch, update or cancel one recurring item, and read or
 * replace a customer's payment profile and an item's shipping contact. No field carries a
 * validation attribute, so every id, including 0, passes validation.
 */
namespace Telravex.Acs.Services.Messages.RecurringOrders
{
    using System.Collections.Generic;
    using Telravex.Acs.Dto.Carts;
    using Telravex.Acs.Dto.Contacts;
    using Telravex.Acs.Dto.Orders;

    public class ProcessRecurringOrdersRequest
    {
        public long ShopId { get; set; }
    }

    public class GetRecurringOrdersByCustomerRequest
    {
        public long CustomerId { get; set; }
        public long ShopId { get; set; }
    }

    public class GetRecurringOrdersByCustomerResponse
    {
        /// <summary>
        /// Qualified as Dal.Order, so it does not bind to an Order type from the imported Dto
        /// namespaces. The parent-order reply does the same.
        /// </summary>
        public List<Dal.Order> Orders { get; set; }
    }

    public class GetRecurringOrdersByParentRequest
    {
        public long ParentOrderId { get; set; }
    }

    public class GetRecurringOrdersByParentResponse
    {
        public List<Dal.Order> Orders { get; set; }
    }

    public class GetRecurringItemsByCustomerRequest
    {
        public long CustomerId { get; set; }
        public long ShopId { get; set; }
    }

    public class GetRecurringItemsByCustomerResponse
    {
        public List<RecurringItem> RecurringItems { get; set; }
    }

    public class GetRecurringItemByIdRequest
    {
        public long RecurringItemId { get; set; }
    }

    public class GetRecurringItemByIdResponse
    {
        public RecurringItem RecurringItem { get; set; }
    }

    public class UpdateRecurringItemRequest
    {
        public RecurringItem RecurringItem { get; set; }
    }

    public class UpdateRecurringItemResponse
    {
    }

    public class CancelRecurringEventRequest
    {
        public long RecurringItemId { get; set; }
    }

    public class CancelRecurringEventResponse
    {
    }

    /// <summary>
    /// Names the customer, shop and recurring item along with the new BillingInfo. The
    /// shipping-contact request below has the same shape with a Contact instead.
    /// </summary>
    public class UpdatePaymentProfileRequest
    {
        public long CustomerId { get; set; }
        public BillingInfo PaymentInfo { get; set; }
        public long ShopId { get; set; }
        public long RecurringItemId { get; set; }
    }

    public class UpdatePaymentProfileResponse
    {
    }

    public class GetPaymentProfileRequest
    {
        public long ShopId { get; set; }
        public long CustomerId { get; set; }
    }

    public class GetPaymentProfileResponse
    {
        /// <summary>
        /// Like the order lists, this is named through Dal rather than a Dto namespace.
        /// </summary>
        public Dal.PaymentProfile PaymentProfile { get; set; }
    }

    public class UpdateRecurringItemShippingContactRequest
    {
        public long CustomerId { get; set; }
        public Contact Contact { get; set; }
        public long ShopId { get; set; }
        public long RecurringItemId { get; set; }
    }

    public class UpdateRecurringItemShippingContactResponse
    {
    }
}

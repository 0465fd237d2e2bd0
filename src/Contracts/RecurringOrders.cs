/*
 * Declares the WCF contract for recurring orders and recurring items, with one request message per
 * operation. GetRecurringItemsByCustomer and GetRecurringItemsByCustomerAdmin share both message
 * types, so only the operation name separates them.
 */
namespace Telravex.Acs.Services
{
    using System.ServiceModel;
    using Telravex.Acs.EntityServices;
    using Telravex.Acs.Services.Messages.RecurringOrders;

    /// <summary>
    /// Uses the same namespace constant as the other entity service contracts.
    /// </summary>
    [ServiceContract(Namespace = Namespaces.EntityServices)]
    public interface IRecurringOrderService
    {
        /// <summary>
        /// Returns void but is not marked IsOneWay, so WCF still treats it as request-reply. The
        /// caller waits for it to finish and receives any fault it raises.
        /// </summary>
        [OperationContract] void ProcessRecurringOrders(ProcessRecurringOrdersRequest request);
        [OperationContract] GetRecurringOrdersByCustomerResponse GetRecurringOrdersByCustomer(GetRecurringOrdersByCustomerRequest request);
        [OperationContract] GetRecurringOrdersByParentResponse GetRecurringOrdersByParent(GetRecurringOrdersByParentRequest request);
        [OperationContract] GetRecurringItemsByCustomerResponse GetRecurringItemsByCustomer(GetRecurringItemsByCustomerRequest request);
        [OperationContract] GetRecurringItemsByCustomerResponse GetRecurringItemsByCustomerAdmin(GetRecurringItemsByCustomerRequest request);
        [OperationContract] GetRecurringItemByIdResponse GetRecurringItemById(GetRecurringItemByIdRequest request);
        [OperationContract] UpdateRecurringItemResponse UpdateRecurringItem(UpdateRecurringItemRequest request);
        [OperationContract] CancelRecurringEventResponse CancelRecurringEvent(CancelRecurringEventRequest request);
        [OperationContract] UpdatePaymentProfileResponse UpdatePaymentProfile(UpdatePaymentProfileRequest request);
        [OperationContract] GetPaymentProfileResponse GetPaymentProfile(GetPaymentProfileRequest request);
        [OperationContract] UpdateRecurringItemShippingContactResponse UpdateRecurringItemShippingContact(UpdateRecurringItemShippingContactRequest request);
    }
}

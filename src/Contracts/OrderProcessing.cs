/*
 * One-operation WCF contract. SubmitOrder takes the order id as its own parameter beside the
 * request message.
 */
namespace Telravex.Acs.Services
{
    using System.ServiceModel;
    using Telravex.Acs.EntityServices;
    using Telravex.Acs.Services.Messages.OrderProcessing;

    [ServiceContract(Namespace = Namespaces.EntityServices)]
    public interface IOrderProcessingService
    {
        [OperationContract] SubmitOrderResponse SubmitOrder(long orderId, SubmitOrderRequest request);
    }
}

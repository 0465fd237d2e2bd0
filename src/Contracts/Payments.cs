/*
 * Three separate WCF contracts, each exposed through its own endpoint: a gift card lookup, payment
 * gateway management and payment processing. Their messages come from the three message namespaces
 * imported here.
 */
namespace Telravex.Acs.Services
{
    using System.ServiceModel;
    using Telravex.Acs.EntityServices;
    using Telravex.Acs.Services.Messages.PaymentGateways;
    using Telravex.Acs.Services.Messages.PaymentProcessing;
    using Telravex.Acs.Services.Messages.Payments;

    [ServiceContract(Namespace = Namespaces.EntityServices)]
    public interface IPaymentService
    {
        [OperationContract] GetValidGiftCardByPinForCurrencyResponse GetValidGiftCardByPinForCurrency(GetValidGiftCardByPinForCurrencyRequest request);
    }

    [ServiceContract(Namespace = Namespaces.EntityServices)]
    public interface IPaymentGatewayService
    {
        /// <summary>
        /// Gateways are created, updated and deleted here, and read either through
        /// GetPaymentGateway or by name.
        /// </summary>
        [OperationContract] CreatePaymentGatewayResponse CreatePaymentGateway(CreatePaymentGatewayRequest request);
        [OperationContract] UpdatePaymentGatewayResponse UpdatePaymentGateway(UpdatePaymentGatewayRequest request);
        [OperationContract] DeletePaymentGatewayResponse DeletePaymentGateway(DeletePaymentGatewayRequest request);
        [OperationContract] GetPaymentGatewayResponse GetPaymentGateway(GetPaymentGatewayRequest request);
        [OperationContract] GetPaymentGatewayByNameResponse GetPaymentGatewayByName(GetPaymentGatewayByNameRequest request);
    }

    [ServiceContract(Namespace = Namespaces.EntityServices)]
    public interface IPaymentProcessingService
    {
        /// <summary>
        /// Processing is a contract of its own with one operation, so it can be hosted apart from
        /// gateway management.
        /// </summary>
        [OperationContract] ProcessPaymentResponse ProcessPayment(ProcessPaymentRequest request);
    }
}

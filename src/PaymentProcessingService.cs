/*
 * Runs a stored payment through the payment gateway selected for it, and records the authorization
 * code when the gateway reports success. The caller receives only a true/false status. Exceptions
 * are logged and rethrown unchanged rather than converted to faults.
 */
namespace Telravex.Acs.Services
{
	using System;

	using Telravex.Acs.Dto.OrderProcessing;
	using Telravex.Acs.Logic;
	using Telravex.Acs.Services.Faults;
	using Telravex.Acs.Services.Messages;
	using Telravex.Acs.Services.Messages.PaymentProcessing;
	using Telravex.Logging;
	using Telravex.PaymentGateways;

	public class PaymentProcessingService : IPaymentProcessingService
    {

        public ProcessPaymentResponse ProcessPayment(ProcessPaymentRequest request)
        {
            // Stays false whenever the payment or its gateway is not found, so a missing record
            // returns a failed status instead of an error.
            bool processStatus = false;

            try
            {
                Payment payment = PaymentProcessingLogic.GetPayment(request.PaymentId);
                // The currency is looked up before the payment null check, so this call runs even
                // when no payment exists.
                string currency = PaymentProcessingLogic.GetCurrency(request.OrderId);

                if (payment != null)
                {
                    var paymentGateway = PaymentProcessingLogic.GetPaymentGateway(request.PaymentId);

                    if (paymentGateway != null)
                    {
                        processStatus = paymentGateway.ProcessPayment(payment, request.OrderId, currency, request.TransactionType);

                        if (processStatus)
                        {
                            /// Updating transaction result
                            PaymentProcessingLogic.UpdateAuthorizationCode(payment.Id, paymentGateway.AuthorizationCode);
                        }
                    }
                }

                return new ProcessPaymentResponse
                {
                    PaymentProcessStatus = processStatus
                };
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                // throw; keeps the original stack trace, so clients see the raw exception, not a
                // typed fault.
                throw;
            }
        }
    }
}

/*
 * Exposes gift card lookup by pin, currency and shop. Each failure is translated into a typed WCF
 * fault: validation errors become ValidationFault, a missing card becomes PaymentsFault, and
 * anything else becomes UnexpectedFault. Every caught exception is logged first.
 */
namespace Telravex.Acs.Services
{
    using System;

    using Telravex.Acs.Dto.Payments;
    using Telravex.Acs.Logic;
    using Telravex.Acs.Services.Faults;
    using Telravex.Acs.Services.Messages;
    using Telravex.Acs.Services.Messages.Payments;
    using Telravex.Exceptions;
    using Telravex.Logging;

    public class PaymentService : IPaymentService
    {
        public GetValidGiftCardByPinForCurrencyResponse GetValidGiftCardByPinForCurrency(GetValidGiftCardByPinForCurrencyRequest request)
        {
            try
            {
                ///Validations
                request.ValidateRequest("GetValidGiftCardByPinForCurrency");  //This extension throws validation exception if any errors
                
                return new GetValidGiftCardByPinForCurrencyResponse
                {
					GiftCard = PaymentsLogic.GetValidGiftCardByPinForCurrency(request.Pin, request.CurrencyCode, request.ShopId)
                };
            }
            catch (ValidationException ex)
            {
                /// Exceptions which needed to be thrown to client
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeValidationFaultException(ex);   //Convert the validation exception to FaultException
            }
            catch (RecordNotFoundException<GiftCard> ex)
            {
                EventLogger.LogEvent(ex);
                // A missing gift card is reported with the GiftCardNotFound detail, so clients can
                // tell it apart from invalid input.
                throw FaultsAssembler.MakePaymentsFaultException(PaymentsFault.FaultDetail.GiftCardNotFound);
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }

        }
    }
}

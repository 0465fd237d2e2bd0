/*
 * Exposes gift-certificate creation, deletion and lookup by amount. Each method validates the
 * request under the "GiftCertificate" key before delegating to GiftCertificateLogic. Validation
 * failures become validation faults, and any other exception is logged and becomes the unexpected
 * fault.
 */
using System;
using Telravex.Acs.EntityServices.Logic;
using Telravex.Acs.Services.Faults;
using Telravex.Acs.Services.Messages.GiftCertificates;
using Telravex.Exceptions;
using Telravex.Logging;

namespace Telravex.Acs.Services
{
    public class GiftCertificateService : IGiftCertificateService
    {
        #region IGiftCertificateService Members

        /// <summary>
        /// Creates a new GiftCertificate
        /// </summary>
        public CreateGiftCertificateResponse CreateGiftCertificate(CreateGiftCertificateRequest request)
        {
            try
            {
                request.ValidateRequest("GiftCertificate");

                var response = new CreateGiftCertificateResponse();

                // The id produced by the logic layer is returned unchanged.
                response.GiftCertificateId = GiftCertificateLogic.CreateGiftCertificate(request.GiftCertificate);

                return response;
            }
            catch (ValidationException ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeValidationFaultException(ex);
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Removes a given GiftCertificate
        /// </summary>
        public DeleteGiftCertificateResponse DeleteGiftCertificate(DeleteGiftCertificateRequest request)
        {
            try
            {
                request.ValidateRequest("GiftCertificate");

                // The whole request goes to the logic layer, which builds the response itself;
                // this method adds only validation and fault handling.
                var response = GiftCertificateLogic.DeleteGiftCertificate(request);

                return response;
            }
            catch (ValidationException ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeValidationFaultException(ex);
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Validates certificateId and retrieves necessary information about GiftCertificate
        /// </summary>
        public GetGiftCertificateByAmountResponse GetGiftCertificateByAmount(GetGiftCertificateByAmountRequest request)
        {
            try
            {
                request.ValidateRequest("GiftCertificate");

                // The logic layer both checks the certificate against the request and builds the
                // response that is returned here unchanged.
                return GiftCertificateLogic.GetGiftCertificateByAmount(request);
            }
            catch (ValidationException ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeValidationFaultException(ex);
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                // Any failure inside the logic layer other than validation reaches the caller only
                // as the unexpected fault.
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        #endregion
    }
}

namespace Telravex.Acs.Services
{
    using System;

    using Telravex.Acs.Logic;
    using Telravex.Acs.Services.Faults;
    using Telravex.Acs.Services.Messages.Locales;
    using Telravex.Exceptions;
    using Telravex.Logging;

    /// <summary>
    /// Service entry points for locales. Every method validates the request, delegates to
    /// LocalesLogic, and logs any exception before turning it into a fault for the client.
    /// </summary>
    public class LocaleService : ILocaleService
    {
        public LocaleResponse GetLocale(GetLocaleRequest request)
        {
            // The ValidationException catch must stay ahead of the general one, because C# rejects
            // a catch for a derived type placed after its base.
            try
            {
                ///Validations
                request.ValidateRequest("Locale");  //This extension throws validation exception if any errors

                var response = LocalesLogic.GetLocale(request);

                return response;
            }
            catch (ValidationException ex)
            {
                /// Exceptions which needed to be thrown to client
                EventLogger.LogEvent(ex);
                // Validation failures reach the client with their details, unlike other failures.
                throw FaultsAssembler.MakeValidationFaultException(ex);   //Convert the validation exception to FaultException
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                // Any other exception is replaced by a generic fault, so its message and stack
                // stay in the event log.
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }

        }


        /// <summary>
        /// Validated under the same "Locale" key as the other methods, whatever the request type.
        /// </summary>
        public LocalesResponse GetLocalesAll(GetLocalesAllRequest request)
        {
            try
            {
                ///Validations
                request.ValidateRequest("Locale");  //This extension throws validation exception if any errors

                var response = LocalesLogic.GetLocalesAll(request);

                return response;
            }
            catch (ValidationException ex)
            {
                /// Exceptions which needed to be thrown to client
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeValidationFaultException(ex);   //Convert the validation exception to FaultException
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }
        public LocalesResponse GetLocalesByShop(GetLocalesByShopRequest request)
        {
            try
            {
                ///Validations
                request.ValidateRequest("Locale");  //This extension throws validation exception if any errors

                var response = LocalesLogic.GetLocalesByShop(request);

                return response;
            }
            catch (ValidationException ex)
            {
                /// Exceptions which needed to be thrown to client
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeValidationFaultException(ex);   //Convert the validation exception to FaultException
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }

        }


        /// <summary>
        /// Takes the same request type as GetLocalesByShop; only the logic call differs.
        /// </summary>
        public LocalesResponse GetActiveLocalesByShop(GetLocalesByShopRequest request)
        {
            try
            {
                ///Validations
                request.ValidateRequest("Locale");  //This extension throws validation exception if any errors

                var response = LocalesLogic.GetActiveLocalesByShop(request);

                return response;
            }
            catch (ValidationException ex)
            {
                /// Exceptions which needed to be thrown to client
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeValidationFaultException(ex);   //Convert the validation exception to FaultException
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }

        }


        /// <summary>
        /// This call can add a locale as well as read one. A validation failure throws before
        /// LocalesLogic is reached, so nothing is created for an invalid request.
        /// </summary>
        public LocaleResponse GetOrCreateLocaleByCode(GetOrCreateLocaleByCodeRequest request)
        {
            try
            {
                ///Validations
                request.ValidateRequest("Locale");  //This extension throws validation exception if any errors

                var response = LocalesLogic.GetOrCreateLocaleByCode(request);

                return response;
            }
            catch (ValidationException ex)
            {
                /// Exceptions which needed to be thrown to client
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeValidationFaultException(ex);   //Convert the validation exception to FaultException
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }
    }
}

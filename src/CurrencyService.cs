/*
 * Exposes currency create, update, delete and read operations as service endpoints, each
 * validating its request, then reading through CurrenciesLogic or writing through stored
 * procedures on a new TelravexCommerceServerDataContext. Lookups by code and shop go through
 * CurrenciesLogic.GetCurrency, and the create and update paths catch its
 * RecordNotFoundException<Currency> as meaning that no currency in the shop uses the code yet.
 * Every method shares one error contract: a ValidationException is logged and turned into a
 * validation fault, and any other exception is logged and replaced by a generic unexpected fault,
 * so the original detail stays in the log. No state is kept between calls.
 */
namespace Telravex.Acs.Services
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Telravex.Acs.Dal;
    using Telravex.Acs.Services.Faults;
    using Telravex.Acs.Services.Messages.Currencies;
    using Telravex.Exceptions;
    using Telravex.Logging;

    using Exceptions = Telravex.Exceptions;
    using ServiceFaults = Telravex.Acs.Services.Faults;

    /// <summary>
    /// Service Endpoint for Currency requests
    /// </summary>
    public class CurrencyService : ICurrencyService
    {
        /// <summary>
        /// Service Endpoint to Create Currency
        /// </summary>
        /// <param name="request">Request Object</param>
        /// <returns>Response</returns>
        public CreateCurrencyResponse CreateCurrency(CreateCurrencyRequest request)
        {
            var response = new CreateCurrencyResponse();
            try
            {
                // Validation runs before any data context is created, so a request that fails it
                // touches no data and exits through the validation handler below.
                request.ValidateRequest("Currency");
                var db = new TelravexCommerceServerDataContext();
                // Stays null until either the existing currency's id is read or the create
                // procedure fills it through the ref argument.
                long? currencyId = null;
                try
                {
                    // check if currency exists
                    var currency = CurrenciesLogic.GetCurrency(request.Code, request.ShopId);
                    // An existing currency with the same code in the same shop is reused, so
                    // calling create twice with one code returns the same id instead of inserting
                    // a second record.
                    currencyId = currency.Id;
                }
                catch (RecordNotFoundException<Currency>)
                {
                    // when not exists, then create one
                    db.Currency_Create(request.ShopId, request.Code, request.Description, request.IsHidden, ref currencyId);                    
                }
                // If neither branch set the id, for example because the procedure left it null,
                // the response carries 0.
                response.CurrencyId = currencyId.GetValueOrDefault();
            }
            catch (ValidationException vex)
            {
                // ValidationException must be caught ahead of the general handler so its field
                // errors reach the caller as a validation fault rather than the generic one.
                EventLogger.LogEvent(vex);
                throw (vex.MakeValidationFaultException());
            }
            catch (Exception ex)
            {
                // Anything else, including database errors and lookup failures other than
                // not-found, is logged here and replaced by a fault built without any argument
                // from the original exception.
                EventLogger.LogEvent(ex);
                throw (FaultsAssembler.MakeUnexpectedFaultException());
            }

            return response;
        }

        /// <summary>
        /// Service Endpoint to Update Currency
        /// </summary>
        /// <param name="request">Request Object</param>
        /// <returns>Response</returns>
        public UpdateCurrencyResponse UpdateCurrency(UpdateCurrencyRequest request)
        {
            var response = new UpdateCurrencyResponse();
            try
            {
                request.ValidateRequest("Currency");
                var db = new TelravexCommerceServerDataContext();
                // This placeholder is overwritten by the lookup, or left unused when the lookup
                // throws.
                var currency = new Currency();
                try
                {
                    // The shop is taken from the stored record with request.Id, not from the
                    // request, and the code is then searched within that shop; if no record has
                    // that id, FirstOrDefault yields the default shop id and the search runs
                    // against that.
                    currency = CurrenciesLogic.GetCurrency(request.Code, db.Currency_ReadById(request.Id).Select(c => c.ShopId).FirstOrDefault());
                    // Example: record 5 in shop 2 is given code EUR; if shop 2's EUR is record 5
                    // itself the update proceeds, if it is record 9 the update is refused.
                    if (currency.Id == request.Id)
                    {
                        // when update wiht same id
                        db.Currency_Update(request.Id, request.Code,
                                           request.Description, request.IsHidden);
                    }
                    else
                    {
                        // This ValidationException leaves the inner try, is not matched by the
                        // not-found catch, and is reported by the outer validation handler as an
                        // error on the Code field.
                        throw new ValidationException("Currency", new ValidationErrors { { "Code", new List<string> { "Another currency of the shop has this code." } } });
                    }
                }
                catch (RecordNotFoundException<Currency>)
                {
                    // check if record not exists then update
                    db.Currency_Update(request.Id, request.Code,
                                          request.Description, request.IsHidden);
                }
            }
            catch (ValidationException vex)
            {
                EventLogger.LogEvent(vex);
                throw (vex.MakeValidationFaultException());
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                throw (FaultsAssembler.MakeUnexpectedFaultException());
            }

            return response;
        }

        /// <summary>
        /// Service Endpoint to Delete Currency
        /// </summary>
        /// <param name="request">Request Object</param>
        /// <returns>Response</returns>
        public DeleteCurrencyResponse DeleteCurrency(DeleteCurrencyRequest request)
        {
            var response = new DeleteCurrencyResponse();
            try
            {
                request.ValidateRequest("Currency");
                var db = new TelravexCommerceServerDataContext();
                // Deletes by id alone, with no existence check here; whatever the procedure raises
                // is reported as the generic fault.
                db.Currency_Delete(request.Id);
            }
            catch (ValidationException vex)
            {
                EventLogger.LogEvent(vex);
                throw (vex.MakeValidationFaultException());
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                throw (FaultsAssembler.MakeUnexpectedFaultException());
            }

            return response;
        }

        /// <summary>
        /// Service Endpoint to Read Currency by Code
        /// </summary>
        /// <param name="request">Request Object</param>
        /// <returns>Response</returns>
        public ReadCurrencyByCodeResponse ReadCurrencyByCode(ReadCurrencyByCodeRequest request)
        {
            try
            {
                request.ValidateRequest("Currency");
                // A code unknown in the shop makes GetCurrency throw; that case is not handled
                // separately here, so it ends in one of the faults below rather than an empty
                // response.
                var currency = CurrenciesLogic.GetCurrency(request.Code, request.ShopId);

                var response = new ReadCurrencyByCodeResponse { Currency = currency };
                return response;
            }
            catch (Exceptions.ValidationException vex)
            {
                EventLogger.LogEvent(vex);
                throw (vex.MakeValidationFaultException());
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                throw (ServiceFaults.FaultsAssembler.MakeUnexpectedFaultException());
            }
        }

        /// <summary>
        /// Service Endpoint to Read Currencies
        /// </summary>
        /// <param name="request">Request Object</param>
        /// <returns>Response</returns>
        public ReadCurrenciesResponse ReadCurrencies(ReadCurrenciesRequest request)
        {
            try
            {
                request.ValidateRequest("Currency");
                // GetCurrencies and GetAllCurrencies differ only in which CurrenciesLogic method
                // supplies the list; the selection of currencies happens there.
                var currencies = CurrenciesLogic.GetCurrencies(request.ShopId);

                return new ReadCurrenciesResponse { Currencies = currencies };
            }
            catch (Exceptions.ValidationException vex)
            {
                EventLogger.LogEvent(vex);
                throw (vex.MakeValidationFaultException());
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                throw (ServiceFaults.FaultsAssembler.MakeUnexpectedFaultException());
            }
        }

        /// <summary>
        /// Service Endpoint to Read All Currencies
        /// </summary>
        /// <param name="request">Request Object</param>
        /// <returns>Response</returns>
        public ReadAllCurrenciesResponse ReadAllCurrencies(ReadAllCurrenciesRequest request)
        {
            try
            {
                request.ValidateRequest("Currency");
                var currencies = CurrenciesLogic.GetAllCurrencies(request.ShopId);

                return new ReadAllCurrenciesResponse { Currencies = currencies };
            }
            catch (Exceptions.ValidationException vex)
            {
                EventLogger.LogEvent(vex);
                throw (vex.MakeValidationFaultException());
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                throw (ServiceFaults.FaultsAssembler.MakeUnexpectedFaultException());
            }
        }
        
        /// <summary>
        /// Service Endpoint to Get Currency Id by Code
        /// </summary>
        /// <param name="request">Request Object</param>
        /// <returns>Response</returns>
        public CreateCurrencyResponse GetCurrencyIdByCode(CreateCurrencyRequest request)
        {
            try
            {
                request.ValidateRequest("Currency");
                // Looks up without creating, reusing the create request and response types; unlike
                // CreateCurrency, a missing code is not turned into a new record, and the
                // not-found exception falls to the catches below.
                var currency = CurrenciesLogic.GetCurrency(request.Code, request.ShopId);

                var response = new CreateCurrencyResponse { CurrencyId = currency.Id };
                return response;
            }
            catch (Exceptions.ValidationException vex)
            {
                EventLogger.LogEvent(vex);
                throw (vex.MakeValidationFaultException());
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                throw (ServiceFaults.FaultsAssembler.MakeUnexpectedFaultException());
            }
        }
    }
}

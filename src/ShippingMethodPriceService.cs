/*
 * Exposes shipping method price operations, namely add, update and remove by shipping method and
 * currency, and reads by shipping method or by method and currency, as thin endpoints that
 * validate the request and return whatever ShippingMethodPricesLogic produces. Error handling is
 * identical in each method and has three tiers checked in order: validation failures become
 * validation faults, a FaultException<ShippingMethodPriceFault> from the logic layer is logged and
 * rethrown unchanged so its typed detail reaches the client, and any other exception is logged and
 * replaced by a generic unexpected fault. No state is held between calls.
 */
namespace Telravex.Acs.Services
{
    using System;
    using System.ServiceModel;

    using Telravex.Acs.Dal;
    using Telravex.Logging;

    using Telravex.Acs.Services.Faults;
    using Telravex.Exceptions;
    using Telravex.Acs.Services.Messages.ShippingMethodPrices;

    /// <summary>
    /// Contains the service endpoint methods around
    ///  Shipping Method Price entity
    /// </summary>
    public class ShippingMethodPriceService : IShippingMethodPriceService
    {
        /// <summary>
        /// Service operation to add Shipping Method Price
        /// </summary>
        /// <param name="request">request object</param>
        /// <returns>created record Id</returns>
        public AddShippingMethodPriceResponse Add(AddShippingMethodPriceRequest request)
        {
            try
            {
                // Validation precedes the logic call, so a request that fails it never reaches
                // ShippingMethodPricesLogic.
                request.ValidateRequest("ShippingMethodPrice");
                return ShippingMethodPricesLogic.Add(request);
            }
            catch (ValidationException vex)
            {
                Logging.EventLogger.LogEvent(vex);
                throw (vex.MakeValidationFaultException());
            }
            catch (FaultException<ShippingMethodPriceFault> fex)
            {
                // The typed fault must be caught before the general Exception handler, which would
                // otherwise replace it with the unexpected fault; the bare throw rethrows the same
                // fault object with its original stack.
                Logging.EventLogger.LogEvent(fex);
                throw;
            }
            catch (Exception ex)
            {
                Logging.EventLogger.LogEvent(ex);
                // Any other failure is logged with full detail, while the caller receives only the
                // generic fault.
                throw (FaultsAssembler.MakeUnexpectedFaultException());
            }
        }

        /// <summary>
        /// Service operation to update Shipping Method Price
        /// by Shipping Method & Currency
        /// </summary>
        /// <param name="request">request object</param>
        /// <returns>update response</returns>
        public UpdateShippingMethodPriceByShippingMethodAndCurrencyResponse UpdateByShippingMethodAndCurrency(UpdateShippingMethodPriceByShippingMethodAndCurrencyRequest request)
        {
            try
            {
                request.ValidateRequest("ShippingMethodPrice");
                return ShippingMethodPricesLogic.UpdateByShippingMethodAndCurrency(request);
            }
            catch (ValidationException vex)
            {
                Logging.EventLogger.LogEvent(vex);
                throw (vex.MakeValidationFaultException());
            }
            catch (FaultException<ShippingMethodPriceFault> fex)
            {
                Logging.EventLogger.LogEvent(fex);
                // Same pass-through as in Add: the logic layer's own fault is only logged, not
                // converted.
                throw;
            }
            catch (Exception ex)
            {
                Logging.EventLogger.LogEvent(ex);
                throw (FaultsAssembler.MakeUnexpectedFaultException());
            }
        }

        /// <summary>
        /// Service operation to remove Shipping Method Price
        /// by Shipping Method & Currency
        /// </summary>
        /// <param name="request">request object</param>
        /// <returns>delete response</returns>
        public RemoveShippingMethodPriceByShippingMethodAndCurrencyResponse Remove(RemoveShippingMethodPriceByShippingMethodAndCurrencyRequest request)
        {
            try
            {
                request.ValidateRequest("ShippingMethodPrice");
                // The endpoint is named Remove, but it maps to RemoveByShippingMethodAndCurrency
                // in the logic layer.
                return ShippingMethodPricesLogic.RemoveByShippingMethodAndCurrency(request);
            }
            catch (ValidationException vex)
            {
                Logging.EventLogger.LogEvent(vex);
                throw (vex.MakeValidationFaultException());
            }
            catch (FaultException<ShippingMethodPriceFault> fex)
            {
                Logging.EventLogger.LogEvent(fex);
                throw;
            }
            catch (Exception ex)
            {
                Logging.EventLogger.LogEvent(ex);
                throw (FaultsAssembler.MakeUnexpectedFaultException());
            }
        }

        /// <summary>
        /// Returns the prices for one shipping method, with the same validation and three-tier
        /// error handling as the other endpoints.
        /// </summary>
        public GetShippingMethodPricesByShippingMethodResponse ReadByShippingMethod(GetShippingMethodPricesByShippingMethodRequest request)
        {
            try
            {
                request.ValidateRequest("ShippingMethodPrice");
                return ShippingMethodPricesLogic.ReadByShippingMethod(request);
            }
            catch (ValidationException vex)
            {
                Logging.EventLogger.LogEvent(vex);
                throw (vex.MakeValidationFaultException());
            }
            catch (FaultException<ShippingMethodPriceFault> fex)
            {
                Logging.EventLogger.LogEvent(fex);
                throw;
            }
            catch (Exception ex)
            {
                Logging.EventLogger.LogEvent(ex);
                throw (FaultsAssembler.MakeUnexpectedFaultException());
            }
        }

        /// <summary>
        /// Service operation to get Shipping Method Price
        /// by shipping method and currency
        /// </summary>
        /// <param name="request">request object</param>
        /// <returns>returns shipping method price response object</returns>
        public GetShippingMethodPriceByCurrencyResponse ReadByShippingMethodAndCurrency(GetShippingMethodPriceByCurrencyRequest request)
        {
            try
            {
                request.ValidateRequest("ShippingMethodPrice");
                // Reads a single price for a shipping method and currency; whether a missing price
                // yields an empty response or one of the faults depends on what the logic layer
                // returns or throws.
                return ShippingMethodPricesLogic.ReadByShippingMethodAndCurrency(request);
            }
            catch (ValidationException vex)
            {
                Logging.EventLogger.LogEvent(vex);
                throw (vex.MakeValidationFaultException());
            }
            catch (FaultException<ShippingMethodPriceFault> fex)
            {
                Logging.EventLogger.LogEvent(fex);
                throw;
            }
            catch (Exception ex)
            {
                Logging.EventLogger.LogEvent(ex);
                throw (FaultsAssembler.MakeUnexpectedFaultException());
            }
        }
    }
}

/*
 * Exposes add, update and read operations for affiliate prices. Each operation validates its
 * request under the name "AffiliatePrice", then hands it to the matching AffiliatePricesLogic
 * method and returns that method's response. Every exception is logged through EventLogger and
 * then rethrown as a fault. Validation failures become a validation fault, and a missing product
 * or currency during add or update becomes an AffiliatePrices fault detail. Anything else becomes
 * the unexpected fault. The class holds no state, so the calls depend on no particular order.
 */
using System;

using Telravex.Acs.Services.Faults;
using Telravex.Acs.Services.Contracts;

using Logics = Telravex.Acs.Services.Logics;

using RecordNotFoundException = Telravex.Exceptions.RecordNotFoundException;
using ValidationException = Telravex.Exceptions.ValidationException;
using Logger = Telravex.Logging.EventLogger;

namespace Telravex.Acs.Services
{
    /// <summary>
    /// WCF service that manages AffiliatePrices in the site.
    /// </summary>
    public partial class AffiliatePriceService : IAffiliatePriceService
    {
        #region IAffiliatePriceService Members

        #region Creation

        /// <summary>
        /// Validation runs first, so the logic layer is reached only after ValidateRequest returns
        /// without throwing. Each catch logs before translating, so the log keeps the original
        /// error while the caller receives a fault.
        /// </summary>
        public Messages.AffiliatePrices.AddAffiliatePriceResponse AddAffiliatePrice(Messages.AffiliatePrices.AddAffiliatePriceRequest request)
        {
            try
            {
                #region ValidateRequest

                request.ValidateRequest("AffiliatePrice");
                
                #endregion

                // The logic's response is returned as it is; the service adds nothing to it.
                return Logics.AffiliatePricesLogic.Add(request);
            }
            catch (ValidationException ex)
            {
                Logger.LogEvent(ex);

                throw FaultsAssembler.MakeValidationFaultException(ex);
            }
            catch (Exceptions.ProductNotFoundException ex)
            {
                Logger.LogEvent(ex);

                // A missing product gets its own ProductNotFound detail instead of the unexpected
                // fault, so callers can tell it apart from other failures.
                throw FaultsAssembler.MakeAffiliatePricesFaultException(
                    Messages.AffiliatePrices.AffiliatePricesFault.FaultDetail.ProductNotFound);
            }
            catch (Exceptions.CurrencyNotFoundException ex)
            {
                Logger.LogEvent(ex);

                // A missing currency is reported the same way, with the CurrencyNotFound detail.
                throw FaultsAssembler.MakeAffiliatePricesFaultException(
                    Messages.AffiliatePrices.AffiliatePricesFault.FaultDetail.CurrencyNotFound);
            }
            catch (Exception ex)
            {
                // This clause must stay after the specific ones, because clauses are tried in
                // order and C# rejects a base-type catch ahead of a derived one. The unexpected
                // fault is built without ex, so its details reach only the log.
                Logger.LogEvent(ex);

                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Follows the same sequence and fault mapping as AddAffiliatePrice, calling
        /// AffiliatePricesLogic.Update in place of Add.
        /// </summary>
        public Messages.AffiliatePrices.UpdateAffiliatePriceResponse UpdateAffiliatePrice(Messages.AffiliatePrices.UpdateAffiliatePriceRequest request)
        {
            try
            {
                #region ValidateRequest

                request.ValidateRequest("AffiliatePrice");
                
                #endregion

                return Logics.AffiliatePricesLogic.Update(request);
            }
            catch (ValidationException ex)
            {
                Logger.LogEvent(ex);

                throw FaultsAssembler.MakeValidationFaultException(ex);
            }
            catch (Exceptions.ProductNotFoundException ex)
            {
                Logger.LogEvent(ex);

                throw FaultsAssembler.MakeAffiliatePricesFaultException(
                    Messages.AffiliatePrices.AffiliatePricesFault.FaultDetail.ProductNotFound);
            }
            catch (Exceptions.CurrencyNotFoundException ex)
            {
                Logger.LogEvent(ex);

                throw FaultsAssembler.MakeAffiliatePricesFaultException(
                    Messages.AffiliatePrices.AffiliatePricesFault.FaultDetail.CurrencyNotFound);
            }
            catch (Exception ex)
            {
                Logger.LogEvent(ex);

                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        #endregion

        #region Reading

        /// <summary>
        /// Reading maps only validation failures specially. A product or currency exception raised
        /// here, like any other error, ends in the unexpected fault.
        /// </summary>
        public Messages.AffiliatePrices.ReadAffiliatePriceResponse ReadAffiliatePrice(Messages.AffiliatePrices.ReadAffiliatePriceRequest request)
        {
            try
            {
                #region ValidateRequest

                request.ValidateRequest("AffiliatePrice");
               
                #endregion

                return Logics.AffiliatePricesLogic.Read(request);
            }
            catch (ValidationException ex)
            {
                Logger.LogEvent(ex);

                throw FaultsAssembler.MakeValidationFaultException(ex);
            }
            catch (Exception ex)
            {
                // Every non-validation failure of a read, a missing record included, reaches the
                // caller only as this generic fault.
                Logger.LogEvent(ex);

                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        #endregion

        #endregion
    }
}

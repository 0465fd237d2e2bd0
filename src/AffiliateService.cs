/*
 * Exposes create, update, delete and several read operations for affiliates. Each operation
 * validates its request under the name "Affiliate" and then calls one AffiliatesLogic method.
 * Create and update first ask AffiliatesLogic.IsDuplicate about the affiliate's code, id and shop
 * id, and refuse with a DuplicateCode fault when it returns true. Exceptions are logged and
 * converted: validation failures become validation faults, and anything else becomes an unexpected
 * fault. Create and update are the exception, since they pass fault exceptions through unchanged.
 * The class has no fields, so no state is shared between calls.
 */
using System;

using Telravex.Acs.Services.Faults;

using Telravex.Acs.Services.Contracts;

using Logics = Telravex.Acs.Services.Logics;

using ValidationException = Telravex.Exceptions.ValidationException;

using Logger = Telravex.Logging.EventLogger;

using ServiceModel = System.ServiceModel;

namespace Telravex.Acs.Services
{
    /// <summary>
    /// WCF service that manages Affiliates in the site.
    /// </summary>
    public class AffiliateService : IAffiliateService
    {
        /// <summary>
        /// The order matters here. Validation must finish before request.Affiliate is read for the
        /// duplicate check, and the check must come before CreateAffiliate, so nothing is created
        /// once IsDuplicate reports the code as taken.
        /// </summary>
        public Messages.Affiliates.CreateAffiliateResponse CreateAffiliate(Messages.Affiliates.CreateAffiliateRequest request)
        {
            try
            {
                #region ValidateRequest

                request.ValidateRequest("Affiliate");
                
                #endregion

                // The affiliate's Id is passed together with Code and ShopId, and the logic
                // decides what counts as a clash. A true result ends the call with the
                // DuplicateCode fault, and CreateAffiliate is never called.
                if (Logics.AffiliatesLogic.IsDuplicate(request.Affiliate.Code, request.Affiliate.Id, request.Affiliate.ShopId))
                {
                    throw FaultsAssembler.MakeAffiliatesFaultException(Messages.Affiliates.AffiliateFault.Detail.DuplicateCode);
                }

                var response = Logics.AffiliatesLogic.CreateAffiliate(request);

                return response;
            }
            catch (ValidationException ex)
            {
                Logger.LogEvent(ex);

                throw FaultsAssembler.MakeValidationFaultException(ex);
            }
            catch (ServiceModel.FaultException)
            {
                // The duplicate-code fault is thrown inside the try. Without this clause, the
                // general Exception catch below would log it and replace it with the unexpected
                // fault. A bare throw keeps the original fault and its stack trace.
                throw;
            }
            catch (Exception ex)
            {
                Logger.LogEvent(ex);

                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Mirrors CreateAffiliate, including the duplicate check before UpdateAffiliate. An update
        /// that would leave the affiliate with a code IsDuplicate flags is therefore refused before
        /// any change.
        /// </summary>
        public Messages.Affiliates.UpdateAffiliateResponse UpdateAffiliate(Messages.Affiliates.UpdateAffiliateRequest request)
        {
            try
            {
                #region ValidateRequest

                request.ValidateRequest("Affiliate");
                
                #endregion

                // The same three values are checked as on create, so the logic is given the
                // affiliate's own Id along with the code.
                if (Logics.AffiliatesLogic.IsDuplicate(request.Affiliate.Code, request.Affiliate.Id, request.Affiliate.ShopId))
                {
                    throw FaultsAssembler.MakeAffiliatesFaultException(Messages.Affiliates.AffiliateFault.Detail.DuplicateCode);
                }

                var response = Logics.AffiliatesLogic.UpdateAffiliate(request);

                return response;
            }
            catch (ValidationException ex)
            {
                Logger.LogEvent(ex);

                throw FaultsAssembler.MakeValidationFaultException(ex);
            }
            catch (ServiceModel.FaultException)
            {
                // Rethrown untouched for the same reason as in CreateAffiliate: it keeps the
                // DuplicateCode fault from being turned into an unexpected one.
                throw;
            }
            catch (Exception ex)
            {
                Logger.LogEvent(ex);

                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Delete and the read operations have no FaultException clause. A fault raised inside
        /// their logic call is therefore logged and replaced by the unexpected fault.
        /// </summary>
        public Messages.Affiliates.DeleteAffiliateResponse DeleteAffiliate(Messages.Affiliates.DeleteAffiliateRequest request)
        {
            try
            {
                #region ValidateRequest

                request.ValidateRequest("Affiliate");
                
                #endregion

                // The logic builds the delete response, and it is returned unchanged.
                return Logics.AffiliatesLogic.DeleteAffiliate(request);
            }
            catch (ValidationException ex)
            {
                Logger.LogEvent(ex);

                throw FaultsAssembler.MakeValidationFaultException(ex);
            }
            catch (Exception ex)
            {
                Logger.LogEvent(ex);

                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        public Messages.Affiliates.ReadAffiliateResponse ReadAffiliate(Messages.Affiliates.ReadAffiliateRequest request)
        {
            try
            {
                #region ValidateRequest

                request.ValidateRequest("Affiliate");

                #endregion

                // Unlike the other operations, the response is built here. Only AffiliateId is
                // passed on, and whatever ReadAffiliate returns is placed on Affiliate without a
                // check.
                var response = new Messages.Affiliates.ReadAffiliateResponse
                {
                    Affiliate = Logics.AffiliatesLogic.ReadAffiliate(request.AffiliateId)
                };

                return response;
            }
            catch (ValidationException ex)
            {
                Logger.LogEvent(ex);

                throw FaultsAssembler.MakeValidationFaultException(ex);
            }
            catch (Exception ex)
            {
                Logger.LogEvent(ex);

                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Returns the same response type as ReadAffiliate, but the logic receives the whole
        /// request and builds the response itself.
        /// </summary>
        public Messages.Affiliates.ReadAffiliateResponse ReadAffiliateByCode(Messages.Affiliates.ReadAffiliateByCodeRequest request)
        {
            try
            {
                #region ValidateRequest

                request.ValidateRequest("Affiliate");
                
                #endregion

                return Logics.AffiliatesLogic.ReadAffiliateByCode(request);
            }
            catch (ValidationException ex)
            {
                Logger.LogEvent(ex);

                throw FaultsAssembler.MakeValidationFaultException(ex);
            }
            catch (Exception ex)
            {
                Logger.LogEvent(ex);

                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Validation and fault mapping match DeleteAffiliate. The search and the shape of its
        /// response come entirely from ReadAffiliateBySearchTerm.
        /// </summary>
        public Messages.Affiliates.ReadAffiliateBySearchTermResponse ReadAffiliatesBySearchTerm(Messages.Affiliates.ReadAffiliateBySearchTermRequest request)
        {
            try
            {
                #region ValidateRequest

                request.ValidateRequest("Affiliate");
                
                #endregion

                return Logics.AffiliatesLogic.ReadAffiliateBySearchTerm(request);
            }
            catch (ValidationException ex)
            {
                Logger.LogEvent(ex);

                throw FaultsAssembler.MakeValidationFaultException(ex);
            }
            catch (Exception ex)
            {
                Logger.LogEvent(ex);

                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }
    }
}

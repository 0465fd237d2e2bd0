/*
 * Exposes recurring profile operations over RecurringProfilesLogic: create, update, read, list and
 * delete profiles, list duration modifiers, and link products to profiles. Each operation calls
 * the logic layer and either wraps the result in a response or returns an empty response.
 * CreateRecurringProfile is the only one that calls ValidateRequest. Create rethrows a
 * FaultException without logging it, Update logs and rethrows it, and every other operation has no
 * such catch, so a fault raised below them is logged and replaced by a generic unexpected fault.
 * GetAllRecurringProfilesByProductAssociation combines two logic calls to mark which of a shop's
 * profiles contain a given product.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Telravex.Acs.Dto.RecurringProfiles;
using Telravex.Acs.Services.Faults;
using Telravex.Acs.Services.Messages.RecurringProfiles;
using Telravex.Exceptions;
using Telravex.Logging;
using System.ServiceModel;

namespace Telravex.Acs.Services
{
    public class RecurringProfileService : IRecurringProfileService
    {
        /// <summary>
        /// Creates the recurring profile.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public CreateRecurringProfileResponse CreateRecurringProfile(
            CreateRecurringProfileRequest request )
        {
            try
            {
                // The name passed is "RecurringProfile" rather than the operation name used by the
                // other services.
                request.ValidateRequest( "RecurringProfile" );

                // The profile is created only when Name is non-empty and ShopId is positive. For
                // example, Name "" or ShopId 0 skips the create, yet the same empty success
                // response below is still returned.
                if ( !string.IsNullOrEmpty( request.RecurringProfile.Name ) && request.RecurringProfile.ShopId > 0 )
                {
                    RecurringProfilesLogic.Create( request.RecurringProfile );
                }

                // The response carries no id, so a caller cannot tell from it whether a profile
                // was actually created.
                return new CreateRecurringProfileResponse( );
            }
            catch ( FaultException )
            {
                // Faults from below are passed through without logging, unlike
                // UpdateRecurringProfile, which logs them first.
                throw;
            }
            catch ( ValidationException ex )
            {
                EventLogger.LogEvent( ex );
                throw FaultsAssembler.MakeValidationFaultException( ex );
            }
            catch ( Exception ex )
            {
                EventLogger.LogEvent( ex );
                throw FaultsAssembler.MakeUnexpectedFaultException( );
            }
        }

        /// <summary>
        /// Updates the recurring profile.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public UpdateRecurringProfileResponse UpdateRecurringProfile( UpdateRecurringProfileRequest request )
        {
            try
            {
                // Unlike create, there is no ValidateRequest call or Name and ShopId check before
                // handing the profile to the logic layer.
                RecurringProfilesLogic.Update( request.RecurringProfile );
                return new UpdateRecurringProfileResponse();
            }
            catch ( FaultException ex )
            {
                // A FaultException is logged and rethrown here. The read, list and delete
                // operations below have no such catch and turn it into an unexpected fault.
                EventLogger.LogEvent( ex );
                throw;
            }
            catch ( ValidationException ex )
            {
                EventLogger.LogEvent( ex );
                throw FaultsAssembler.MakeValidationFaultException( ex );
            }
            catch ( Exception ex )
            {
                EventLogger.LogEvent( ex );
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Gets the recurring profile.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public GetRecurringProfileResponse GetRecurringProfile( GetRecurringProfileRequest request )
        {
            // Declared outside the try so it can be returned after the handlers. Every catch
            // throws, so response is always assigned when execution reaches the return.
            GetRecurringProfileResponse response;
            try
            {
                // Looks the profile up by request.Id alone, with no shop scope.
                response = new GetRecurringProfileResponse
                               {
                                   RecurringProfile = RecurringProfilesLogic.GetById( request.Id )
                               };
            }
            catch ( ValidationException ex )
            {
                EventLogger.LogEvent( ex );
                throw FaultsAssembler.MakeValidationFaultException( ex );
            }
            catch ( Exception ex )
            {
                EventLogger.LogEvent( ex );
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }

            return response;
        }

        /// <summary>
        /// Gets the recurring profile by name.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public GetRecurringProfileByNameResponse GetRecurringProfileByName( GetRecurringProfileByNameRequest request )
        {
            GetRecurringProfileByNameResponse response;
            try
            {
                // The name lookup is scoped to the request's ShopId, so the same name in another
                // shop is not matched.
                response = new GetRecurringProfileByNameResponse
                {
                    RecurringProfile = RecurringProfilesLogic.GetByName(  request.Name, request.ShopId )
                };
            }
            catch ( ValidationException ex )
            {
                EventLogger.LogEvent( ex );
                throw FaultsAssembler.MakeValidationFaultException( ex );
            }
            catch ( Exception ex )
            {
                EventLogger.LogEvent( ex );
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }

            return response;
        }

        /// <summary>
        /// Gets the recurring profiles.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public GetAllRecurringProfilesResponse GetRecurringProfiles( GetAllRecurringProfilesRequest request )
        {
            GetAllRecurringProfilesResponse response;
            try
            {
                // Lists every recurring profile for the shop given in the request.
                response = new GetAllRecurringProfilesResponse
                               {
                                   RecurringProfiles = RecurringProfilesLogic.GetRecurringProfiles( request.ShopId )
                               };
            }
            catch ( ValidationException ex )
            {
                EventLogger.LogEvent( ex );
                throw FaultsAssembler.MakeValidationFaultException( ex );
            }
            catch ( Exception ex )
            {
                EventLogger.LogEvent( ex );
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }

            return response;
        }

        /// <summary>
        /// Deletes the recurring profile.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public DeleteRecurringProfileResponse DeleteRecurringProfile( DeleteRecurringProfileRequest request )
        {
            try
            {
                // Deletes by Id only; as the operation has no FaultException or not-found catch, a
                // missing profile surfaces as the unexpected fault or nothing at all, depending on
                // the logic layer.
                RecurringProfilesLogic.Delete( request.Id );
                return new DeleteRecurringProfileResponse();
            }
            catch ( ValidationException ex )
            {
                EventLogger.LogEvent( ex );
                throw FaultsAssembler.MakeValidationFaultException(ex);
            }
            catch ( Exception ex )
            {
                EventLogger.LogEvent( ex );
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Ignores the request entirely and returns all duration modifiers known to the logic
        /// layer.
        /// </summary>
        public GetAllDurationModifiersResponse GetAllDurationModifiers( GetAllDurationModifiersRequest request )
        {
            GetAllDurationModifiersResponse response;
            try
            {
                response = new GetAllDurationModifiersResponse
                               {
                                   DurationModifiers = RecurringProfilesLogic.GetAllModifiers()
                               };
                // This method returns inside the try, unlike the other read operations, which
                // return after it.
                return response;
            }
            catch ( ValidationException ex )
            {
                EventLogger.LogEvent( ex );
                throw FaultsAssembler.MakeValidationFaultException( ex );
            }
            catch ( Exception ex )
            {
                EventLogger.LogEvent( ex );
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Adds the product to recurring profiles.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public AddProductToRecurringProfilesResponse AddProductToRecurringProfiles( AddProductToRecurringProfilesRequest request )
        {
            try
            {
                // One call links the product to the whole list of profile ids, rather than one
                // call per profile.
                RecurringProfilesLogic.AddProduct( request.ProductId, request.RecurringProfileIds );
                return new AddProductToRecurringProfilesResponse( );
            }
            catch ( ValidationException ex )
            {
                EventLogger.LogEvent( ex );
                throw FaultsAssembler.MakeValidationFaultException( ex );
            }
            catch ( Exception ex )
            {
                EventLogger.LogEvent( ex );
                throw FaultsAssembler.MakeUnexpectedFaultException( );
            }
        }

        /// <summary>
        /// Gets the recurring profiles by product id.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public GetRecurringProfilesByProductIdResponse GetRecurringProfilesByProductId( GetRecurringProfilesByProductIdRequest request )
        {
            GetRecurringProfilesByProductIdResponse response;
            try
            {
                response = new GetRecurringProfilesByProductIdResponse
                               {
                                   RecurringProfiles = RecurringProfilesLogic.GetByProductId( request.ProductId ) 
                               };
            }
            catch ( ValidationException ex )
            {
                EventLogger.LogEvent( ex );
                throw FaultsAssembler.MakeValidationFaultException( ex );
            }
            catch ( Exception ex )
            {
                EventLogger.LogEvent( ex );
                throw FaultsAssembler.MakeUnexpectedFaultException( );
            }

            return response;
        }

        /// <summary>
        /// Removes the product from product recurring profiles.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public RemoveProductFromAllProfilesResponse RemoveProductFromAllProfiles( RemoveProductFromAllProfilesRequest request )
        {
            try
            {
                // Takes only ProductId and detaches that product from all profiles in a single
                // call.
                RecurringProfilesLogic.RemoveProduct( request.ProductId );
                return new RemoveProductFromAllProfilesResponse( );
            }
            catch ( ValidationException ex )
            {
                EventLogger.LogEvent( ex );
                throw FaultsAssembler.MakeValidationFaultException( ex );
            }
            catch ( Exception ex )
            {
                EventLogger.LogEvent( ex );
                throw FaultsAssembler.MakeUnexpectedFaultException( );
            }
        }

        /// <summary>
        /// Returns all of a shop's profiles, each flagged with whether the given product belongs to
        /// it, so a caller can show linked and unlinked profiles together.
        /// </summary>
        public GetAllRecurringProfilesByProductAssociationResponse GetAllRecurringProfilesByProductAssociation( GetAllRecurringProfilesByProductAssociationRequest request )
        {
            GetAllRecurringProfilesByProductAssociationResponse response;
            try
            {
                response = new GetAllRecurringProfilesByProductAssociationResponse( );
                // The shop's full profile list is read first. The loop below then makes one
                // membership call per profile, so 5 profiles cost 6 logic calls in total.
                List<RecurringProfile> recurringProfiles = RecurringProfilesLogic.GetRecurringProfiles( request.ShopId );

                foreach ( var recurringProfile in recurringProfiles )
                {
                    // IsAssociated is set directly on the profile objects returned by the list
                    // call, and those same objects are sent back in the response.
                    recurringProfile.IsAssociated = RecurringProfilesLogic.IsProductInProfile( request.ProductId, recurringProfile.Id );
                }

                // The list is attached only after the loop finishes. A failure partway through
                // throws an unexpected fault instead of returning a partly flagged list.
                response.RecurringProfiles = recurringProfiles;
            }
            catch ( ValidationException ex )
            {
                EventLogger.LogEvent( ex );
                throw FaultsAssembler.MakeValidationFaultException( ex );
            }
            catch ( Exception ex )
            {
                EventLogger.LogEvent( ex );
                throw FaultsAssembler.MakeUnexpectedFaultException( );
            }
            return response;
        }

        /// <summary>
        /// Gets the active recurring profiles by product id.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public GetActiveRecurringProfilesByProductIdResponse GetActiveRecurringProfilesByProductId( GetActiveRecurringProfilesByProductIdRequest request )
        {
            GetActiveRecurringProfilesByProductIdResponse response;
            try
            {
                // Same lookup as GetRecurringProfilesByProductId, but through
                // GetActiveByProductId, which the logic layer uses to restrict the result to
                // active profiles.
                response = new GetActiveRecurringProfilesByProductIdResponse
                               {
                                   RecurringProfiles = RecurringProfilesLogic.GetActiveByProductId( request.ProductId ) 
                               };
            }
            catch ( ValidationException ex )
            {
                EventLogger.LogEvent( ex );
                throw FaultsAssembler.MakeValidationFaultException( ex );
            }
            catch ( Exception ex )
            {
                EventLogger.LogEvent( ex );
                throw FaultsAssembler.MakeUnexpectedFaultException( );
            }
            return response;
        }

    }
}

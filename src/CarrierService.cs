/*
 * Exposes carrier create, update, delete and lookup operations that validate each request, hand it
 * to CarriersLogic and wrap the result in a response object. Each public operation logs any
 * exception through EventLogger and rethrows a fault built by FaultsAssembler. A
 * ValidationException becomes a validation fault, a RecordNotFoundException becomes a carrier
 * fault, and anything else becomes a generic unexpected fault that carries no exception details.
 * The two shop listing operations call ValidateRequest outside any try block. They then share a
 * private overload that maps every failure to the unexpected fault.
 */
using System;
using System.Collections.Generic;
using Telravex.Acs.Services.Faults;
using Telravex.Acs.Services.Messages.Carriers;
using Telravex.Exceptions;
using Telravex.Logging;

namespace Telravex.Acs.Services
{
    public class CarrierService : ICarrierService
    {
        /// <summary>
        /// Create a Carrier in the system
        /// </summary>
        public CreateCarrierResponse CreateCarrier( CreateCarrierRequest request )
        {
            try
            {
                // Validation runs before CarriersLogic is touched, so a ValidationException raised
                // here skips the create and is turned into a validation fault by the handler
                // below.
                request.ValidateRequest( "CreateCarrier" );
                // The id returned by CarriersLogic.Create is the only data the caller gets back,
                // in CarrierId.
                var response = new CreateCarrierResponse { CarrierId = CarriersLogic.Create( request ) };
                return response;
            }
            catch ( ValidationException ex )
            {
                EventLogger.LogEvent( ex );
                // Only the validation path passes the exception to FaultsAssembler, so its fault
                // can be built from that exception.
                throw FaultsAssembler.MakeValidationFaultException( ex );
            }
            catch ( Exception ex )
            {
                EventLogger.LogEvent( ex );
                // Any other failure reaches the caller as a generic fault; its details exist only
                // in the event log written on the line above.
                throw FaultsAssembler.MakeUnexpectedFaultException( );
            }
        }

        /// <summary>
        /// Update an existing carrier in the system
        /// </summary>
        public UpdateCarrierResponse UpdateCarrier( UpdateCarrierRequest request )
        {
            try
            {
                request.ValidateRequest( "UpdateCarrier" );
                // Update returns nothing, so an empty response means success and any problem
                // arrives as a fault.
                CarriersLogic.Update( request );
                return new UpdateCarrierResponse( );
            }
            catch ( RecordNotFoundException ex )
            {
                EventLogger.LogEvent( ex );
                // A missing carrier is reported as ObjectToUpdateNotFound. This catch must stay
                // above catch (Exception), or the compiler rejects the more specific handler
                // placed after its base type.
                throw FaultsAssembler.MakeCarriersFaultException( CarrierFault.FaultDetail.ObjectToUpdateNotFound );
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
        /// Delete an existing carrier in the system
        /// </summary>
        public DeleteCarrierResponse DeleteCarrier( DeleteCarrierRequest request )
        {
            try
            {
                request.ValidateRequest( "DeleteCarrier" );
                // Only CarrierId from the request is passed to the delete.
                CarriersLogic.Delete( request.CarrierId );
                return new DeleteCarrierResponse( );
            }
            catch ( RecordNotFoundException ex )
            {
                EventLogger.LogEvent( ex );
                // Delete reuses the same ObjectToUpdateNotFound detail as update for a carrier
                // that does not exist.
                throw FaultsAssembler.MakeCarriersFaultException( CarrierFault.FaultDetail.ObjectToUpdateNotFound );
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
        /// Get an existing Carrier
        /// </summary>
        public GetCarrierResponse GetCarrier( GetCarrierRequest request )
        {
            try
            {
                request.ValidateRequest( "GetCarrier" );
                var response = new GetCarrierResponse( ) { Carrier = CarriersLogic.ReadCarrier( request.CarrierId ) };
                return response;
            }
            catch ( RecordNotFoundException ex )
            {
                EventLogger.LogEvent( ex );
                // A read of an unknown carrier also reports ObjectToUpdateNotFound, the same
                // detail that update and delete use.
                throw FaultsAssembler.MakeCarriersFaultException( CarrierFault.FaultDetail.ObjectToUpdateNotFound );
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
        /// Get list of carriers from a specific shop
        /// </summary>
        public GetCarriersResponse GetCarriersByShop( GetCarriersRequest request )
        {
            // This call sits outside any try block, so a ValidationException thrown here
            // propagates to the caller as it is instead of becoming a validation fault.
            request.ValidateRequest( "GetCarriersByShop" );
            // Passes false for active, while ReadActiveByShop passes true; otherwise the two
            // operations are identical.
            var response = GetCarriersByShop( request.ShopId, false );
            return response;
        }

        /// <summary>
        /// Get list of active carriers from a specific shop
        /// </summary>
        public GetCarriersResponse ReadActiveByShop( GetCarriersRequest request )
        {
            request.ValidateRequest( "ReadActiveByShop" );
            var response = GetCarriersByShop( request.ShopId, true );
            return response;
        }

        /// <summary>
        /// Gets the carriers attached to a specific shop.
        /// </summary>
        /// <param name="shopId">The shop id.</param>
        /// <param name="active">if set to <c>true</c> gets only enabled carriers.</param>
        /// <returns>List with carriers for a specific shop</returns>
        private GetCarriersResponse GetCarriersByShop( long shopId, bool active )
        {
            // This path maps every exception to the unexpected fault; it has no validation or
            // not-found handling of its own.
            try
            {
                var response = new GetCarriersResponse( ) { Carriers = CarriersLogic.ReadByShop( shopId, active ) };
                return response;
            }
            catch ( Exception ex )
            {
                EventLogger.LogEvent( ex );
                throw FaultsAssembler.MakeUnexpectedFaultException( );
            }
        }
    }
}

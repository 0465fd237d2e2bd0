/*
 * Exposes recurring order operations over RecurringOrdersLogic: running due recurring orders for a
 * shop, and reading or changing recurring items, their payment profile and their shipping contact.
 * Each operation forwards either selected request fields or the whole request to the logic layer,
 * without calling ValidateRequest. It then returns the logic's response directly, or a new empty
 * response after a void call. Every operation uses the same three catches: a FaultException is
 * logged and rethrown unchanged, a ValidationException becomes a validation fault, and anything
 * else becomes a generic unexpected fault. The class holds no fields, so operations can be called
 * in any order.
 */
using System;
using System.ServiceModel;
using Telravex.Acs.Dto.Carts;
using Telravex.Acs.Services.Faults;
using Telravex.Acs.Services.Messages.RecurringOrders;
using Telravex.Exceptions;
using Telravex.Logging;
using Telravex.PaymentGateways;

namespace Telravex.Acs.Services
{
    public class RecurringOrderService : IRecurringOrderService
    {
        /// <summary>
        /// Processes the recurring orders.
        /// </summary>
        public void ProcessRecurringOrders( ProcessRecurringOrdersRequest request )
        {
            try
            {
                // Only ShopId is taken from the request; processing for that shop happens entirely
                // inside RecurringOrdersLogic.
                RecurringOrdersLogic.ProcessRecurringOrders( request.ShopId );
            }
            catch ( FaultException ex )
            {
                // A FaultException from the logic layer is already a fault, so it is logged and
                // rethrown with throw; to keep its type and stack. This catch must precede catch
                // (Exception), which would otherwise replace it with a generic fault.
                EventLogger.LogEvent( ex );
                throw;
            }
            catch ( ValidationException ex )
            {
                EventLogger.LogEvent( ex );
                // Validation failures from inside the logic layer are converted here, because this
                // service does no request validation of its own.
                throw FaultsAssembler.MakeValidationFaultException( ex );
            }
            catch ( Exception ex )
            {
                EventLogger.LogEvent( ex );
                // The caller sees only a generic fault; the exception details stay in the event
                // log.
                throw FaultsAssembler.MakeUnexpectedFaultException( );
            }

        }

        /// <summary>
        /// Gets the recurring orders by customer.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public GetRecurringOrdersByCustomerResponse GetRecurringOrdersByCustomer( GetRecurringOrdersByCustomerRequest request )
        {
            try
            {
                // The whole request goes to the logic layer, and its response object is returned
                // as is, so this layer adds nothing to the result.
                return RecurringOrdersLogic.GetRecurringOrdersByCustomer( request );

            }
            catch ( FaultException ex )
            {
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
                throw FaultsAssembler.MakeUnexpectedFaultException( );
            }
        }

        /// <summary>
        /// Gets the recurring orders by parent.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public GetRecurringOrdersByParentResponse GetRecurringOrdersByParent( GetRecurringOrdersByParentRequest request )
        {
            try
            {
                // The logic layer builds the response for the parent lookup from the full request;
                // this method only maps exceptions.
                return RecurringOrdersLogic.GetRecurringOrdersByParent( request );

            }
            catch ( FaultException ex )
            {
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
                throw FaultsAssembler.MakeUnexpectedFaultException( );
            }
        }

        /// <summary>
        /// Gets the recurring items by customer.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public GetRecurringItemsByCustomerResponse GetRecurringItemsByCustomer( GetRecurringItemsByCustomerRequest request )
        {
            try
            {
                // Returns the logic layer's response unchanged for the customer's recurring items.
                return RecurringOrdersLogic.GetRecurringItemsByCustomer( request );

            }
            catch ( FaultException ex )
            {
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
                throw FaultsAssembler.MakeUnexpectedFaultException( );
            }
        }

        /// <summary>
        /// Gets the recurring items by customer.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public GetRecurringItemsByCustomerResponse GetRecurringItemsByCustomerAdmin( GetRecurringItemsByCustomerRequest request )
        {
            try
            {
                // Calls the same logic method with the same request type as
                // GetRecurringItemsByCustomer. For an identical request the two operations return
                // the same result, and neither applies any extra filtering or checks.
                return RecurringOrdersLogic.GetRecurringItemsByCustomer( request );

            }
            catch ( FaultException ex )
            {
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
                throw FaultsAssembler.MakeUnexpectedFaultException( );
            }
        }

        /// <summary>
        /// Gets the recurring item by id.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public GetRecurringItemByIdResponse GetRecurringItemById( GetRecurringItemByIdRequest request )
        {
            try
            {
                // The single item lookup also passes the full request, so the logic layer decides
                // which fields it reads.
                return RecurringOrdersLogic.GetRecurringItemById( request );

            }
            catch ( FaultException ex )
            {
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
                throw FaultsAssembler.MakeUnexpectedFaultException( );
            }
        }

        /// <summary>
        /// Updates the recurring item.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public UpdateRecurringItemResponse UpdateRecurringItem( UpdateRecurringItemRequest request )
        {
            try
            {
                // Only RecurringItem is passed on. The empty response signals success, and any
                // failure arrives as a fault.
                RecurringOrdersLogic.UpdateRecurringItem( request.RecurringItem );
                return new UpdateRecurringItemResponse( );

            }
            catch ( FaultException ex )
            {
                EventLogger.LogEvent( ex );
                throw;
            }
            catch ( ValidationException ex )
            {
                EventLogger.LogEvent( ex );
                // Validation problems with the submitted item surface here as a validation fault.
                throw FaultsAssembler.MakeValidationFaultException( ex );
            }
            catch ( Exception ex )
            {
                EventLogger.LogEvent( ex );
                throw FaultsAssembler.MakeUnexpectedFaultException( );
            }
        }

        /// <summary>
        /// Cancels the recurring event.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public CancelRecurringEventResponse CancelRecurringEvent( CancelRecurringEventRequest request )
        {
            try
            {
                // The operation cancels through CancelRecurringItem using only the request's
                // RecurringItemId.
                RecurringOrdersLogic.CancelRecurringItem( request.RecurringItemId );
                return new CancelRecurringEventResponse( );

            }
            catch ( FaultException ex )
            {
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
                throw FaultsAssembler.MakeUnexpectedFaultException( );
            }
        }

        /// <summary>
        /// Updates the payment profile.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public UpdatePaymentProfileResponse UpdatePaymentProfile( UpdatePaymentProfileRequest request )
        {
            try
            {
                // Arguments go in the order customer, payment info, shop, recurring item. Keep
                // them in step with the logic method's parameter list.
                RecurringOrdersLogic.UpdatePaymentProfile( request.CustomerId, request.PaymentInfo, request.ShopId, request.RecurringItemId );
                return new UpdatePaymentProfileResponse( );
            }
            catch ( FaultException ex )
            {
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
                throw FaultsAssembler.MakeUnexpectedFaultException( );
            }
        }

        /// <summary>
        /// Gets the payment profile.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public GetPaymentProfileResponse GetPaymentProfile( GetPaymentProfileRequest request )
        {
            try
            {
                // Here the order is shop first, then customer, the reverse of the ids in
                // UpdatePaymentProfile. The logic layer's response is returned directly.
                return RecurringOrdersLogic.GetPaymentProfile( request.ShopId, request.CustomerId );
            }
            catch ( FaultException ex )
            {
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
                throw FaultsAssembler.MakeUnexpectedFaultException( );
            }
        }

        /// <summary>
        /// Replaces the shipping contact on one recurring item. It follows the same pattern and
        /// argument order as UpdatePaymentProfile, with Contact in place of PaymentInfo.
        /// </summary>
        public UpdateRecurringItemShippingContactResponse UpdateRecurringItemShippingContact( UpdateRecurringItemShippingContactRequest request )
        {
            try
            {
                // Customer, contact, shop and recurring item ids are passed separately rather than
                // as the whole request.
                RecurringOrdersLogic.UpdateRecurringItemShippingContact( request.CustomerId, request.Contact, request.ShopId, request.RecurringItemId );
                return new UpdateRecurringItemShippingContactResponse( );
            }
            catch ( FaultException ex )
            {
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
                throw FaultsAssembler.MakeUnexpectedFaultException( );
            }
        }
    }
}

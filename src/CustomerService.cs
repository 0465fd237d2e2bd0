/*
 * Exposes customer and customer-discount operations as a service. Each method validates the
 * request where it calls ValidateRequest, delegates to CustomersLogic or DiscountsLogic, and wraps
 * the result in a response message. Failures are turned into faults through FaultsAssembler: a
 * ValidationException becomes a validation fault, and specific business outcomes become
 * CustomersFault or DiscountsFault details. Anything else is logged and surfaced as the generic
 * unexpected fault. The methods keep no state between calls, so each call stands alone.
 */
using System;
using System.Data.SqlClient;
using System.ServiceModel;
using Telravex.Acs.Dal;
using Telravex.Acs.EntityServices.Logic;
using Telravex.Acs.Services.Faults;
using Telravex.Acs.Services.Messages.Customers;
using Telravex.Exceptions;
using Telravex.Logging;

namespace Telravex.Acs.Services
{
    public class CustomerService : ICustomerService
    {
        #region ICustomerService Members

        /// <summary>
        /// Creates a new Customer
        /// </summary>
        public CreateCustomerResponse CreateCustomer(CreateCustomerRequest request)
        {
            try
            {
                // Validation runs before any logic call, so a request rejected here raises
                // ValidationException and never reaches data-layer code.
                request.ValidateRequest("Customers");

                var response = new CreateCustomerResponse();

                // The logic layer reports failure through its result rather than by throwing: a
                // CustomerId of 0 means nothing was created, and ErrorCode names the reason.
                var result = CustomersLogic.CreateCustomer(request.Customer);
                response.CustomerId = result.CustomerId;

                // The response already holds the 0 id, but on this path it is dropped because a
                // fault is thrown instead.
                if (result.CustomerId == 0)
                {
                    var subFault = Services.Messages.Customers.CustomersFault.FaultDetail.Unknown;
                    // ErrorCode is matched as an exact, case-sensitive string. For example,
                    // "InvalidRole" selects InvalidRole, while any other value, including null,
                    // keeps the Unknown detail chosen above.
                    switch (result.ErrorCode)
                    {
                        case "ShopNotFound":
                            subFault = Services.Messages.Customers.CustomersFault.FaultDetail.ShopNotFound;
                            break;
                        case "DuplicateUsername":
                            subFault = Services.Messages.Customers.CustomersFault.FaultDetail.DuplicateUsername;
                            break;
                        case "InvalidRole":
                            subFault = Services.Messages.Customers.CustomersFault.FaultDetail.InvalidRole;
                            break;
                    }

                    throw FaultsAssembler.MakeCustomersFaultException(subFault);
                }

                return response;
            }
            catch (ValidationException ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeValidationFaultException(ex);
            }
            catch (FaultException)
            {
                // Rethrowing keeps the CustomersFault thrown above intact; without this clause,
                // the general Exception handler below would log it and replace it with the
                // unexpected fault.
                throw;
            }
            catch (Exception ex)
            {
                // Every exception not caught above, such as a database error, is logged here and
                // hidden from the caller behind a generic unexpected fault.
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Updates a Customer
        /// </summary>
        public UpdateCustomerResponse UpdateCustomer(UpdateCustomerRequest request)
        {
            try
            {
                request.ValidateRequest("Customers");

                // The returned CustomerId is whatever CustomersLogic.UpdateCustomer returns for
                // the submitted customer.
                var response = new UpdateCustomerResponse
                                   {
                                       CustomerId = CustomersLogic.UpdateCustomer(request.Customer)
                                   };
                return response;
            }
            catch (ValidationException ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeValidationFaultException(ex);
            }
            catch (SqlException dbException)
            {
                // Only a unique-key violation, found by comparing SqlException.Number with
                // DbHelpers.SQL_UNIQUE_KEY_CONSTRAINT_VIOLATION, is reported as a username clash.
                // Every other SQL error number becomes the unexpected fault.
                if (dbException.Number == DbHelpers.SQL_UNIQUE_KEY_CONSTRAINT_VIOLATION)
                {
                    throw FaultsAssembler.MakeCustomersFaultException(CustomersFault.FaultDetail.DuplicateUsername);
                }

                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Deletes a Customer
        /// </summary>
        public DeleteCustomerResponse DeleteCustomer(DeleteCustomerRequest request)
        {
            try
            {
                request.ValidateRequest("Customers");

                // A false result from DeleteCustomer is reported to the caller as the customer not
                // existing.
                if (!CustomersLogic.DeleteCustomer(request.CustomerId))
                {
                    throw FaultsAssembler.MakeCustomersFaultException(CustomersFault.FaultDetail.CustomerNotFound);
                }

                return new DeleteCustomerResponse();
            }
            catch (ValidationException ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeValidationFaultException(ex);
            }
            catch (SqlException dbException)
            {
                // A SQL error whose number equals the unique-key value is also answered with the
                // CustomerNotFound detail. Other SQL errors become the unexpected fault.
                if (dbException.Number == DbHelpers.SQL_UNIQUE_KEY_CONSTRAINT_VIOLATION)
                {
                    throw FaultsAssembler.MakeCustomersFaultException(CustomersFault.FaultDetail.CustomerNotFound);
                }
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
            catch (FaultException)
            {
                // This passes the CustomerNotFound fault raised inside the try through unchanged,
                // rather than letting the last handler rewrap it as unexpected.
                throw;
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Retrieves a Customer by CustomerId
        /// </summary>
        public GetCustomerByIdResponse GetCustomerById(GetCustomerByIdRequest request)
        {
            try
            {
                request.ValidateRequest("Customers");

                // No check is made on the result here, so whatever GetCustomer returns for the id
                // is placed in the response as is.
                return new GetCustomerByIdResponse
                           {
                               Customer = CustomersLogic.GetCustomer(request.CustomerId)
                           };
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
        /// Retrieves a Customer by search
        /// </summary>
        public GetCustomersBySearchResponse GetCustomersBySearch(GetCustomersBySearchRequest request)
        {
            try
            {
                int? rowCount = 0;

                request.ValidateRequest("Customers");

                // Object initializer members are assigned in order, so Customers runs the search
                // and fills rowCount before TotalRowCount reads it. A null count is reported as 0.
                return new GetCustomersBySearchResponse
                           {
                               Customers = CustomersLogic.GetCustomersBySearch(request, out rowCount),
                               TotalRowCount = rowCount ?? 0
                           };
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
        /// Retrieves customer discounts by CustomerId
        /// </summary>
        public GetAllCustomerDiscountsResponse GetAllCustomerDiscounts(GetAllCustomerDiscountsRequest request)
        {
            try
            {
                // No ValidateRequest call comes first in this method, so the ValidationException
                // handler below only sees exceptions raised inside CustomersLogic.
                return new GetAllCustomerDiscountsResponse
                           {
                               Discounts = CustomersLogic.GetDiscounts(request.CustomerId)
                           };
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
        /// Creates a discount on a customer basis
        /// </summary>
        public CreateCustomerDiscountResponse CreateCustomerDiscount(CreateCustomerDiscountRequest request)
        {
            try
            {
                // CreateDiscount receives both the discount and the owning customer id, and its
                // returned id is passed back unchanged.
                return new CreateCustomerDiscountResponse
                           {
                               DiscountId = CustomersLogic.CreateDiscount(request.Discount, request.CustomerId)
                           };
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
        /// Update a customer discount by DiscountId
        /// </summary>
        public UpdateCustomerDiscountResponse UpdateCustomerDiscount(UpdateCustomerDiscountRequest request)
        {
            try
            {
                // The id in the response is the value UpdateDiscount returns, not one read from
                // the request.
                return new UpdateCustomerDiscountResponse
                           {
                               DiscountId = CustomersLogic.UpdateDiscount(request.Discount, request.CustomerId)
                           };
            }
            catch (ValidationException ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeValidationFaultException(ex);
            }
            catch (FaultException)
            {
                // Any FaultException raised inside UpdateDiscount, whatever its detail, is
                // replaced by a DiscountsFault with the DiscountInUse detail and the reason text
                // "DiscountInUse".
                throw new FaultException<Messages.Discounts.DiscountsFault>(
                    new Messages.Discounts.DiscountsFault(Messages.Discounts.DiscountsFault.FaultDetail.DiscountInUse),
                    new FaultReason("DiscountInUse")
                    );
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Retrieves a Customer Discount by Id
        /// </summary>
        public GetCustomerDiscountByIdResponse GetCustomerDiscountById(GetCustomerDiscountByIdRequest request)
        {
            try
            {
                // The discount is looked up by its own id alone; the customer id plays no part in
                // this lookup.
                return new GetCustomerDiscountByIdResponse
                           {
                               Discount = CustomersLogic.GetDiscount(request.DiscountId),
                           };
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
        /// Removes a given customer discount
        /// </summary>
        public DeleteCustomerDiscountResponse DeleteCustomerDiscount(DeleteCustomerDiscountRequest request)
        {
            try
            {
                // The in-use check comes before removal, so a discount that is still in use is
                // never passed to RemoveDiscount.
                if (DiscountsLogic.IsDiscountInUse(request.DiscountId))
                {
                    // FaultException<T> derives from FaultException, so this fault is caught by
                    // the first handler below and thrown again as a DiscountInUse fault that also
                    // carries a FaultReason.
                    throw new FaultException<Messages.Discounts.DiscountsFault>(
                        new Messages.Discounts.DiscountsFault(Messages.Discounts.DiscountsFault.FaultDetail.DiscountInUse));
                }
                CustomersLogic.RemoveDiscount(request.DiscountId);
                return new DeleteCustomerDiscountResponse();
            }
            catch (FaultException)
            {
                // Every FaultException from either logic call ends here and leaves with the
                // DiscountInUse detail. This handler comes before the general Exception clause, so
                // such faults are not logged.
                throw new FaultException<Messages.Discounts.DiscountsFault>(
                    new Messages.Discounts.DiscountsFault(Messages.Discounts.DiscountsFault.FaultDetail.DiscountInUse),
                    new FaultReason("DiscountInUse")
                    );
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

        #endregion
    }
}

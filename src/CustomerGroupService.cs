/*
 * Exposes customer-group and group-discount operations as service methods. Each method pulls
 * fields out of its request message, makes a static call on CustomerGroupsLogic or
 * CustomerGroupDiscountsLogic, and wraps any result in a new response object. Every method uses
 * the same error path: a ValidationException is logged and turned into a validation fault built
 * from it, and any other exception is logged and replaced by a generic unexpected fault. Only
 * CreateCustomerGroup also lets an existing FaultException through untouched. The class keeps no
 * fields, so calls share no state here and may come in any order.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Telravex.Acs.Services.Faults;
using Telravex.Acs.Services.Messages.CustomerGroups;
using Telravex.Exceptions;
using Telravex.Logging;

namespace Telravex.Acs.Services
{
    /// <summary>
    /// Stateless class: each method is a thin adapter from request message to a logic-layer call
    /// and back, so behaviour changes belong in the logic classes, while changes to the fault
    /// mapping must be repeated in every method.
    /// </summary>
    public class CustomerGroupService : ICustomerGroupService
    {
        public CreateCustomerGroupResponse CreateCustomerGroup(CreateCustomerGroupRequest request)
        {
            // The order of the catch clauses matters: C# tries them top to bottom, so
            // ValidationException is handled before the FaultException and Exception clauses below
            // can see it.
            try
            {
                // The whole request object is passed on, so which fields are required is decided
                // by Create, not here; the response carries no id or data back.
                CustomerGroupsLogic.Create(request);
                return new CreateCustomerGroupResponse();
            }
            catch (ValidationException e)
            {
                // Logging happens before the fault is built, so the server-side log keeps the
                // original exception even though the caller only gets the fault.
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeValidationFaultException(e);
            }
            catch (FaultException)
            {
                // A FaultException is already in a form the caller can receive, so it is rethrown
                // with "throw;" to keep its stack trace; without this clause the Exception clause
                // below would log it and replace it with the generic unexpected fault.
                throw;
            }
            catch (Exception e)
            {
                EventLogger.LogEvent(e);
                // MakeUnexpectedFaultException takes no argument, so nothing from the original
                // exception reaches the caller; its details live only in the event log.
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// Unlike CreateCustomerGroup there is no FaultException clause here, so a FaultException
        /// raised inside Update is logged and replaced by the generic unexpected fault.
        /// </summary>
        public UpdateCustomerGroupResponse UpdateCustomerGroup(UpdateCustomerGroupRequest request)
        {
            try
            {
                // As with Create, the full request is handed over and the response is empty, so
                // success is signalled only by the absence of a fault.
                CustomerGroupsLogic.Update(request);
                return new UpdateCustomerGroupResponse();
            }
            catch (ValidationException e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeValidationFaultException(e);
            }
            catch (Exception e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        public DeleteCustomerGroupResponse DeleteCustomerGroup(DeleteCustomerGroupRequest request)
        {
            try
            {
                // Only the Id is taken from the request; a delete of an id that does not exist
                // behaves however Delete handles it, since nothing is checked here.
                CustomerGroupsLogic.Delete(request.Id);
                return new DeleteCustomerGroupResponse();
            }
            catch (ValidationException e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeValidationFaultException(e);
            }
            catch (Exception e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        public GetCustomerGroupResponse GetCustomerGroup(GetCustomerGroupRequest request)
        {
            try
            {
                // The result of GetById is passed back as is, with no null check, so whatever it
                // returns for an unknown id goes straight to the caller.
                var customerGroup = CustomerGroupsLogic.GetById(request.Id);
                return new GetCustomerGroupResponse
                    {
                        CustomerGroup = customerGroup
                    };
            }
            catch (ValidationException e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeValidationFaultException(e);
            }
            catch (Exception e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        public GetCustomerGroupsResponse GetCustomerGroups(GetCustomerGroupsRequest request)
        {
            try
            {
                // Lists groups for one shop; the same GetAll(shopId) call also seeds the product
                // and department association lists further down.
                var customerGroups = CustomerGroupsLogic.GetAll(request.ShopId);
                return new GetCustomerGroupsResponse
                {
                    CustomerGroups = customerGroups
                };
            }
            catch (ValidationException e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeValidationFaultException(e);
            }
            catch (Exception e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }
        /// <summary>
        /// One customer, many groups: the group id list comes first and the single customer id
        /// second in this call.
        /// </summary>
        public AddCustomerToGroupsResponse AddCustomerToGroups(AddCustomerToGroupsRequest request)
        {
            try
            {
                CustomerGroupsLogic.AddCustomerToGroups(request.GroupIds, request.CustomerId);
                return new AddCustomerToGroupsResponse();
            }
            catch (ValidationException e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeValidationFaultException(e);
            }
            catch (Exception e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        /// <summary>
        /// The reverse of AddCustomerToGroups, with many customers and one group; here the list
        /// (customer ids) comes first and the group id second, so swapping the two methods'
        /// arguments would not compile but is easy to misread.
        /// </summary>
        public AddCustomersToGroupResponse AddCustomersToGroup(AddCustomersToGroupRequest request)
        {
            try
            {
                CustomerGroupsLogic.AddCustomersToGroup(request.CustomerIds, request.CustomerGroupId);
                return new AddCustomersToGroupResponse();
            }
            catch (ValidationException e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeValidationFaultException(e);
            }
            catch (Exception e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        public GetCustomerGroupsForAssociationResponse GetCustomerGroupsForAssociation(GetCustomerGroupsForAssociationRequest request)
        {
            try
            {
                // Uses the two-argument GetAll overload with the customer id, instead of the
                // per-group loop the product and department variants below use; any association
                // flags come from that overload.
                var customerGroups = CustomerGroupsLogic.GetAll(request.ShopId, request.CustomerId);
                return new GetCustomerGroupsForAssociationResponse {CustomerGroups = customerGroups};
            }
            catch (ValidationException e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeValidationFaultException(e);
            }
            catch (Exception e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        public GetCustomerGroupsForProductAssociationResponse GetCustomerGroupsForProductAssociation(
            GetCustomerGroupsForProductAssociationRequest request)
        {
            try
            {
                // The same objects returned by GetAll are changed in the loop below and then
                // returned, so the response holds the shop's full group list with IsAssociated set
                // by this method.
                var customerGroups = CustomerGroupsLogic.GetAll(request.ShopId);

                foreach (var customerGroup in customerGroups)
                {
                    // The test sits inside the loop, so a ProductId of 0 or less skips every
                    // lookup and leaves IsAssociated as GetAll produced it; for example a shop
                    // with 3 groups and ProductId 7 makes 3 IsProductInGroup calls, while
                    // ProductId 0 makes none.
                    if(request.ProductId > 0)
                    {
                        // One IsProductInGroup call per group, so the cost grows with the number
                        // of groups in the shop.
                        customerGroup.IsAssociated = CustomerGroupsLogic.IsProductInGroup(request.ProductId, customerGroup.CustomerGroupId);
                    } 
                }
                return new GetCustomerGroupsForProductAssociationResponse { CustomerGroups = customerGroups };
            }
            catch (ValidationException e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeValidationFaultException(e);
            }
            catch (Exception e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        public GetCustomerGroupsForDepartmentAssociationResponse GetCustomerGroupsForDepartmentAssociation(
            GetCustomerGroupsForDepartmentAssociationRequest request)
        {
            try
            {
                // Same shape as the product variant: fetch all groups for the shop, then mark each
                // against the department.
                var customerGroups = CustomerGroupsLogic.GetAll(request.ShopId);

                foreach (var customerGroup in customerGroups)
                {
                    // A DepartmentId of 0 or less skips the membership checks for every group, so
                    // the list comes back with IsAssociated untouched.
                    if (request.DepartmentId > 0)
                    {
                        // One IsDepartmentInGroup call per group; with 4 groups and DepartmentId
                        // 12 this makes 4 calls and sets 4 flags.
                        customerGroup.IsAssociated = CustomerGroupsLogic.IsDepartmentInGroup(request.DepartmentId, customerGroup.CustomerGroupId);
                    }
                }
                return new GetCustomerGroupsForDepartmentAssociationResponse { CustomerGroups = customerGroups };
            }
            catch (ValidationException e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeValidationFaultException(e);
            }
            catch (Exception e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        public GetCustomersByGroupResponse GetCustomersByGroup(GetCustomersByGroupRequest request)
        {
            try
            {
                // Returns the customers of one group; the list from GetCustomers is placed in the
                // response without change.
                var customerGroupCustomers = CustomerGroupsLogic.GetCustomers(request.CustomerGroupId);
                return new GetCustomersByGroupResponse
                {
                    Customers = customerGroupCustomers};
            }
            catch (ValidationException e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeValidationFaultException(e);
            }
            catch (Exception e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        public RemoveCustomerFromGroupResponse RemoveCustomerFromGroup(RemoveCustomerFromGroupRequest request)
        {
            try
            {
                // Group id first, customer id second, matching the order of the request's field
                // names as they are read here.
                CustomerGroupsLogic.RemoveCustomerFromGroup(request.CustomerGroupId, request.CustomerId);
                return new RemoveCustomerFromGroupResponse();
            }
            catch (ValidationException e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeValidationFaultException(e);
            }
            catch (Exception e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }
        /// <summary>
        /// Removes a product from a customer group.
        /// </summary>
        public RemoveFromProductResponse RemoveFromProduct(RemoveFromProductRequest request)
        {
            try
            {
                // Arguments go group first, then product; the response is empty, so success shows
                // only as the absence of a fault.
                CustomerGroupsLogic.RemoveProductFromGroup(request.CustomerGroupId, request.ProductId);
                return new RemoveFromProductResponse();
            }
            catch (ValidationException e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeValidationFaultException(e);
            }
            catch (Exception e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }


        /// <summary>
        /// Removes a department from a customer group.
        /// </summary>
        public RemoveFromDepartmentResponse RemoveFromDepartment(RemoveFromDepartmentRequest request)
        {
            try
            {
                // Same pattern as RemoveFromProduct, with the department id in place of the
                // product id.
                CustomerGroupsLogic.RemoveDepartmentFromGroup(request.CustomerGroupId, request.DepartmentId);
                return new RemoveFromDepartmentResponse();
            }
            catch (ValidationException e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeValidationFaultException(e);
            }
            catch (Exception e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        public GetUnAssociatedCustomerGroupsByDepartmentResponse GetUnAssociatedCustomerGroupsByDepartment(GetUnAssociatedCustomerGroupsByDepartmentRequest request)
        {
            try
            {
                // Only the department id is passed, with no shop id, so any limit to one shop has
                // to come from GetUnAssociatedForDepartment itself.
                var customerGroups = CustomerGroupsLogic.GetUnAssociatedForDepartment(request.DepartmentId);
                return new GetUnAssociatedCustomerGroupsByDepartmentResponse
                    {
                        CustomerGroups = customerGroups
                    };
            }
            catch (ValidationException e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeValidationFaultException(e);
            }
            catch (Exception e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        public GetUnAssociatedCustomerGroupsByProductResponse GetUnAssociatedCustomerGroupsByProduct(GetUnAssociatedCustomerGroupsByProductRequest request)
        {
            try
            {
                // As with the department variant, only the product id is passed and the list is
                // returned without filtering here.
                var customerGroups = CustomerGroupsLogic.GetUnAssociatedForProduct(request.ProductId);
                return new GetUnAssociatedCustomerGroupsByProductResponse
                {
                    CustomerGroups = customerGroups
                };
            }
            catch (ValidationException e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeValidationFaultException(e);
            }
            catch (Exception e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }
        public GetCustomerGroupsByProductResponse GetCustomerGroupsByProduct(GetCustomerGroupsByProductRequest request)
        {
            try
            {
                // Returns the groups linked to one product, the counterpart of
                // GetUnAssociatedCustomerGroupsByProduct above.
                var customerGroups = CustomerGroupsLogic.GetByProduct(request.ProductId);
                return new GetCustomerGroupsByProductResponse
                {
                    CustomerGroups = customerGroups
                };
            }
            catch (ValidationException e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeValidationFaultException(e);
            }
            catch (Exception e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        public GetCustomerGroupsByDepartmentResponse GetCustomerGroupsByDepartment(GetCustomerGroupsByDepartmentRequest request)
        {
            try
            {
                // Returns the groups linked to one department; the list from GetByDepartment is
                // passed through as is.
                var customerGroups = CustomerGroupsLogic.GetByDepartment(request.DepartmentId);
                return new GetCustomerGroupsByDepartmentResponse
                    {
                        CustomerGroups = customerGroups
                    };
            }
            catch (ValidationException e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeValidationFaultException(e);
            }
            catch (Exception e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        public AddProductToGroupsResponse AddProductToGroups(AddProductToGroupsRequest request)
        {
            try
            {
                // One product added to several groups at once; the group id list comes first, the
                // product id second.
                CustomerGroupsLogic.AddProductToGroups(request.GroupIds, request.ProductId);
                return new AddProductToGroupsResponse();
            }
            catch (ValidationException e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeValidationFaultException(e);
            }
            catch (Exception e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        public AddDepartmentToGroupsResponse AddDepartmentToGroups(AddDepartmentToGroupsRequest request)
        {
            try
            {
                // Same shape as AddProductToGroups: group id list first, then the single
                // department id.
                CustomerGroupsLogic.AddDepartmentToGroups(request.GroupIds, request.DepartmentId);
                return new AddDepartmentToGroupsResponse();
            }
            catch (ValidationException e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeValidationFaultException(e);
            }
            catch (Exception e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        public CreateCustomerGroupDiscountResponse CreateCustomerGroupDiscount(CreateCustomerGroupDiscountRequest request)
        {
            try
            {
                // The discount goes to CustomerGroupDiscountsLogic rather than
                // CustomerGroupsLogic, and the long id it returns is the only data sent back, so
                // callers need it for the later read, update and delete calls.
                long discountId = CustomerGroupDiscountsLogic.Create(request.CustomerGroupDiscount);
                return new CreateCustomerGroupDiscountResponse
                {
                    DiscountId = discountId
                };
            }
            catch (ValidationException e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeValidationFaultException(e);
            }
            catch (Exception e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        public UpdateCustomerGroupDiscountResponse UpdateCustomerGroupDiscount(UpdateCustomerGroupDiscountRequest request)
        {
            try
            {
                // Update also returns an id, and the response carries whatever id it gives rather
                // than the id that came in with the request.
                long discountId = CustomerGroupDiscountsLogic.Update(request.CustomerGroupDiscount);
                return new UpdateCustomerGroupDiscountResponse { DiscountId = discountId };
            }
            catch (ValidationException e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeValidationFaultException(e);
            }
            catch (Exception e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        public DeleteCustomerGroupDiscountResponse DeleteCustomerGroupDiscount(DeleteCustomerGroupDiscountRequest request)
        {
            try
            {
                // Deletes by discount id alone; the response is empty.
                CustomerGroupDiscountsLogic.Delete(request.DiscountId);
                return new DeleteCustomerGroupDiscountResponse();
            }
            catch (ValidationException e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeValidationFaultException(e);
            }
            catch (Exception e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        public GetCustomerGroupDiscountByIdResponse GetCustomerGroupDiscountById(GetCustomerGroupDiscountByIdRequest request)
        {
            try
            {
                // The discount read by id is returned as is, with no null check here.
                CustomerGroupDiscount discount = CustomerGroupDiscountsLogic.ReadById(request.DiscountId);
                return new GetCustomerGroupDiscountByIdResponse
                {
                    CustomerGroupDiscount = discount
                };
            }
            catch (ValidationException e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeValidationFaultException(e);
            }
            catch (Exception e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }


        public GetCustomerGroupDiscountByGroupResponse GetCustomerGroupDiscountByGroup(GetCustomerGroupDiscountByGroupRequest request)
        {
            try
            {
                // Returns all discounts for one group as a list; how many a group may have is up
                // to the logic layer.
                List<CustomerGroupDiscount> discounts = CustomerGroupDiscountsLogic.ReadByCustomerGroupId(request.CustomerGroupId);
                return new GetCustomerGroupDiscountByGroupResponse
                {
                    CustomerGroupDiscounts = discounts
                };
                
            }
            catch (ValidationException e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeValidationFaultException(e);
            }
            catch (Exception e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }

        public GetCustomerGroupDiscountByShopResponse GetCustomerGroupDiscountByShop(GetCustomerGroupDiscountByShopRequest request)
        {
            try
            {
                // Returns the discounts for a whole shop; like the by-group read, the list is
                // passed through without change.
                List<CustomerGroupDiscount> discounts = CustomerGroupDiscountsLogic.ReadByShopId(request.ShopId);
                return new GetCustomerGroupDiscountByShopResponse
                {
                    CustomerGroupDiscounts = discounts
                };
            }
            catch (ValidationException e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeValidationFaultException(e);
            }
            catch (Exception e)
            {
                EventLogger.LogEvent(e);
                throw FaultsAssembler.MakeUnexpectedFaultException();
            }
        }
    }
}

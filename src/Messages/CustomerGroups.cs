/*
 * Message shapes for customer groups. They cover CRUD on the groups, linking customers, products
 * and departments to groups in either direction, listing groups that are or are not linked, and
 * group discounts. No property carries a validation attribute, so ids of 0 and null lists pass
 * through unchecked. Customer is aliased to the Dal type, while CustomerGroup comes from the Dto
 * namespace, so the two kinds of list here use different model layers. Responses that return group
 * lists derive from CustomerGroupsResponse to reuse its single list property.
 */
namespace Telravex.Acs.Services.Messages.CustomerGroups
{
    using System;
    using System.Collections.Generic;
    using Telravex.Acs.Dto.CustomerGroups;
    using Customer = Telravex.Acs.Dal.Customer;

    /// <summary>
    /// A discount record tied to one group by CustomerGroupId. Amount and IsPercentage are stored
    /// side by side, and nothing here interprets them together.
    /// </summary>
    public class CustomerGroupDiscount
    {
        public long DiscountId { get; set; }
        public long CustomerGroupId { get; set; }
        public string Name { get; set; }
        public decimal Amount { get; set; }
        public bool IsPercentage { get; set; }
        /// <summary>
        /// Both dates are nullable, so either bound may be null instead of a default DateTime.
        /// </summary>
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public bool IsActive { get; set; }
    }

    /// <summary>
    /// This is the base for every group-list response in this file; the derived types add no
    /// members.
    /// </summary>
    public class CustomerGroupsResponse
    {
        public List<CustomerGroup> CustomerGroups { get; set; }
    }

    public class CreateCustomerGroupRequest
    {
        public long ShopId { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// The create response returns no id, unlike the discount create response below.
    /// </summary>
    public class CreateCustomerGroupResponse
    {
    }

    public class UpdateCustomerGroupRequest
    {
        public long Id { get; set; }
        public string Name { get; set; }
    }

    public class UpdateCustomerGroupResponse
    {
    }

    public class DeleteCustomerGroupRequest
    {
        public long Id { get; set; }
    }

    public class DeleteCustomerGroupResponse
    {
    }

    public class GetCustomerGroupRequest
    {
        public long Id { get; set; }
    }

    public class GetCustomerGroupResponse
    {
        public CustomerGroup CustomerGroup { get; set; }
    }

    public class GetCustomerGroupsRequest
    {
        public long ShopId { get; set; }
    }

    public class GetCustomerGroupsResponse : CustomerGroupsResponse
    {
    }

    /// <summary>
    /// One customer joins many groups here; AddCustomersToGroupRequest is the reverse, with many
    /// customers going into one group.
    /// </summary>
    public class AddCustomerToGroupsRequest
    {
        /// <summary>
        /// A list property defaults to null, so a request built without setting it carries no list
        /// at all, not an empty one.
        /// </summary>
        public List<long> GroupIds { get; set; }
        public long CustomerId { get; set; }
    }

    public class AddCustomerToGroupsResponse
    {
    }

    public class AddCustomersToGroupRequest
    {
        public List<long> CustomerIds { get; set; }
        public long CustomerGroupId { get; set; }
    }

    public class AddCustomersToGroupResponse
    {
    }

    public class RemoveCustomerFromGroupRequest
    {
        public long CustomerGroupId { get; set; }
        public long CustomerId { get; set; }
    }

    public class RemoveCustomerFromGroupResponse
    {
    }

    public class GetCustomersByGroupRequest
    {
        /// <summary>
        /// The matching response lists Dal Customer records, not Dto ones.
        /// </summary>
        public long CustomerGroupId { get; set; }
    }

    public class GetCustomersByGroupResponse
    {
        public List<Customer> Customers { get; set; }
    }

    /// <summary>
    /// This request takes both ShopId and CustomerId; the product and department variants pair
    /// ShopId with their own id.
    /// </summary>
    public class GetCustomerGroupsForAssociationRequest
    {
        public long ShopId { get; set; }
        public long CustomerId { get; set; }
    }

    public class GetCustomerGroupsForAssociationResponse : CustomerGroupsResponse
    {
    }

    public class GetCustomerGroupsForProductAssociationRequest
    {
        public long ShopId { get; set; }
        public long ProductId { get; set; }
    }

    public class GetCustomerGroupsForProductAssociationResponse : CustomerGroupsResponse
    {
    }

    public class GetCustomerGroupsForDepartmentAssociationRequest
    {
        public long ShopId { get; set; }
        public long DepartmentId { get; set; }
    }

    public class GetCustomerGroupsForDepartmentAssociationResponse : CustomerGroupsResponse
    {
    }

    public class AddProductToGroupsRequest
    {
        public List<long> GroupIds { get; set; }
        public long ProductId { get; set; }
    }

    public class AddProductToGroupsResponse
    {
    }

    public class AddDepartmentToGroupsRequest
    {
        public List<long> GroupIds { get; set; }
        public long DepartmentId { get; set; }
    }

    public class AddDepartmentToGroupsResponse
    {
    }

    /// <summary>
    /// A link is removed by pairing a group id with a product id, not by a separate link id.
    /// </summary>
    public class RemoveFromProductRequest
    {
        public long CustomerGroupId { get; set; }
        public long ProductId { get; set; }
    }

    public class RemoveFromProductResponse
    {
    }

    public class RemoveFromDepartmentRequest
    {
        public long CustomerGroupId { get; set; }
        public long DepartmentId { get; set; }
    }

    public class RemoveFromDepartmentResponse
    {
    }

    public class GetCustomerGroupsByProductRequest
    {
        public long ProductId { get; set; }
    }

    public class GetCustomerGroupsByProductResponse : CustomerGroupsResponse
    {
    }

    public class GetCustomerGroupsByDepartmentRequest
    {
        public long DepartmentId { get; set; }
    }

    public class GetCustomerGroupsByDepartmentResponse : CustomerGroupsResponse
    {
    }

    /// <summary>
    /// Unlike the association requests above, this request carries no ShopId.
    /// </summary>
    public class GetUnAssociatedCustomerGroupsByProductRequest
    {
        public long ProductId { get; set; }
    }

    public class GetUnAssociatedCustomerGroupsByProductResponse : CustomerGroupsResponse
    {
    }

    public class GetUnAssociatedCustomerGroupsByDepartmentRequest
    {
        public long DepartmentId { get; set; }
    }

    public class GetUnAssociatedCustomerGroupsByDepartmentResponse : CustomerGroupsResponse
    {
    }

    public class CreateCustomerGroupDiscountRequest
    {
        /// <summary>
        /// Create and update wrap the same CustomerGroupDiscount type, and both responses return a
        /// DiscountId.
        /// </summary>
        public CustomerGroupDiscount CustomerGroupDiscount { get; set; }
    }

    public class CreateCustomerGroupDiscountResponse
    {
        public long DiscountId { get; set; }
    }

    public class UpdateCustomerGroupDiscountRequest
    {
        public CustomerGroupDiscount CustomerGroupDiscount { get; set; }
    }

    public class UpdateCustomerGroupDiscountResponse
    {
        public long DiscountId { get; set; }
    }

    public class DeleteCustomerGroupDiscountRequest
    {
        public long DiscountId { get; set; }
    }

    public class DeleteCustomerGroupDiscountResponse
    {
    }

    public class GetCustomerGroupDiscountByIdRequest
    {
        public long DiscountId { get; set; }
    }

    public class GetCustomerGroupDiscountByIdResponse
    {
        public CustomerGroupDiscount CustomerGroupDiscount { get; set; }
    }

    /// <summary>
    /// The lookup takes a single group id but returns a list of discounts.
    /// </summary>
    public class GetCustomerGroupDiscountByGroupRequest
    {
        public long CustomerGroupId { get; set; }
    }

    public class GetCustomerGroupDiscountByGroupResponse
    {
        public List<CustomerGroupDiscount> CustomerGroupDiscounts { get; set; }
    }

    public class GetCustomerGroupDiscountByShopRequest
    {
        public long ShopId { get; set; }
    }

    public class GetCustomerGroupDiscountByShopResponse
    {
        public List<CustomerGroupDiscount> CustomerGroupDiscounts { get; set; }
    }
}

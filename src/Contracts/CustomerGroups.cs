/*
 * WCF contract for customer groups: the groups themselves, which customers belong to them, their
 * links to products and departments, and per-group discounts. Every operation has its own request
 * and response type, so changing one message touches a single operation. All operations share the
 * entity-services XML namespace, and each wire operation name is its method name.
 */
namespace Telravex.Acs.Services
{
    using System.ServiceModel;
    using Telravex.Acs.EntityServices;
    using Telravex.Acs.Services.Messages.CustomerGroups;

    [ServiceContract(Namespace = Namespaces.EntityServices)]
    public interface ICustomerGroupService
    {
        [OperationContract] CreateCustomerGroupResponse CreateCustomerGroup(CreateCustomerGroupRequest request);
        [OperationContract] UpdateCustomerGroupResponse UpdateCustomerGroup(UpdateCustomerGroupRequest request);
        [OperationContract] DeleteCustomerGroupResponse DeleteCustomerGroup(DeleteCustomerGroupRequest request);
        [OperationContract] GetCustomerGroupResponse GetCustomerGroup(GetCustomerGroupRequest request);
        [OperationContract] GetCustomerGroupsResponse GetCustomerGroups(GetCustomerGroupsRequest request);
        /// <summary>
        /// AddCustomerToGroups and AddCustomersToGroup differ only in where the plural falls, so
        /// check the request type before wiring a client to either.
        /// </summary>
        [OperationContract] AddCustomerToGroupsResponse AddCustomerToGroups(AddCustomerToGroupsRequest request);
        [OperationContract] AddCustomersToGroupResponse AddCustomersToGroup(AddCustomersToGroupRequest request);
        /// <summary>
        /// Three association lookups follow, named for general, product and department use, each
        /// with its own message pair.
        /// </summary>
        [OperationContract] GetCustomerGroupsForAssociationResponse GetCustomerGroupsForAssociation(GetCustomerGroupsForAssociationRequest request);
        [OperationContract] GetCustomerGroupsForProductAssociationResponse GetCustomerGroupsForProductAssociation(GetCustomerGroupsForProductAssociationRequest request);
        [OperationContract] GetCustomerGroupsForDepartmentAssociationResponse GetCustomerGroupsForDepartmentAssociation(GetCustomerGroupsForDepartmentAssociationRequest request);
        [OperationContract] GetCustomersByGroupResponse GetCustomersByGroup(GetCustomersByGroupRequest request);
        /// <summary>
        /// Removal is split into three operations, named for customers, products and departments.
        /// </summary>
        [OperationContract] RemoveCustomerFromGroupResponse RemoveCustomerFromGroup(RemoveCustomerFromGroupRequest request);
        [OperationContract] RemoveFromProductResponse RemoveFromProduct(RemoveFromProductRequest request);
        [OperationContract] RemoveFromDepartmentResponse RemoveFromDepartment(RemoveFromDepartmentRequest request);
        /// <summary>
        /// The unassociated lookups pair with the associated ones below them: one pair for
        /// departments and one for products.
        /// </summary>
        [OperationContract] GetUnAssociatedCustomerGroupsByDepartmentResponse GetUnAssociatedCustomerGroupsByDepartment(GetUnAssociatedCustomerGroupsByDepartmentRequest request);
        [OperationContract] GetUnAssociatedCustomerGroupsByProductResponse GetUnAssociatedCustomerGroupsByProduct(GetUnAssociatedCustomerGroupsByProductRequest request);
        [OperationContract] GetCustomerGroupsByProductResponse GetCustomerGroupsByProduct(GetCustomerGroupsByProductRequest request);
        [OperationContract] GetCustomerGroupsByDepartmentResponse GetCustomerGroupsByDepartment(GetCustomerGroupsByDepartmentRequest request);
        /// <summary>
        /// Product and department links are added through AddProductToGroups and
        /// AddDepartmentToGroups.
        /// </summary>
        [OperationContract] AddProductToGroupsResponse AddProductToGroups(AddProductToGroupsRequest request);
        [OperationContract] AddDepartmentToGroupsResponse AddDepartmentToGroups(AddDepartmentToGroupsRequest request);
        /// <summary>
        /// Group discounts have create, update and delete, plus three reads: by id, by group and by
        /// shop.
        /// </summary>
        [OperationContract] CreateCustomerGroupDiscountResponse CreateCustomerGroupDiscount(CreateCustomerGroupDiscountRequest request);
        [OperationContract] UpdateCustomerGroupDiscountResponse UpdateCustomerGroupDiscount(UpdateCustomerGroupDiscountRequest request);
        [OperationContract] DeleteCustomerGroupDiscountResponse DeleteCustomerGroupDiscount(DeleteCustomerGroupDiscountRequest request);
        [OperationContract] GetCustomerGroupDiscountByIdResponse GetCustomerGroupDiscountById(GetCustomerGroupDiscountByIdRequest request);
        [OperationContract] GetCustomerGroupDiscountByGroupResponse GetCustomerGroupDiscountByGroup(GetCustomerGroupDiscountByGroupRequest request);
        [OperationContract] GetCustomerGroupDiscountByShopResponse GetCustomerGroupDiscountByShop(GetCustomerGroupDiscountByShopRequest request);
    }
}

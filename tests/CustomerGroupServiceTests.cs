/*
 * Tests CustomerGroupService, covering groups, memberships, product and department links, and
 * group discounts. Customers, products, departments and discounts are inserted through Add,
 * imported statically from TestDatabase, and the tests read generated ids off the entities it
 * returns. Each test uses its own shop id, from 1000 to 1004, so a shop's group lists hold only
 * that test's groups. Several assertions compare whole sequences, so they depend on the order in
 * which the service lists groups and customers.
 */
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Telravex.Acs.Dal;
using Telravex.Acs.Services;
using Telravex.Acs.Services.Messages.CustomerGroups;
using Xunit;
using static Telravex.Acs.Tests.TestDatabase;

namespace Telravex.Acs.Tests
{
    public class CustomerGroupServiceTests
    {
        private readonly CustomerGroupService service = new CustomerGroupService();

        /// <summary>
        /// The create call's response isn't used for the id. Instead the helper lists the shop's
        /// groups and picks the one with this name. Single throws if the name is missing or appears
        /// twice, so group names must stay unique within a shop.
        /// </summary>
        private long Create(long shopId, string name)
        {
            service.CreateCustomerGroup(new CreateCustomerGroupRequest { ShopId = shopId, Name = name });
            return service.GetCustomerGroups(new GetCustomerGroupsRequest { ShopId = shopId }).CustomerGroups.Single(g => g.Name == name).CustomerGroupId;
        }

        [Fact]
        public void MaintainsAShopsGroupsWithUniqueNames()
        {
            var id = Create(1000, "Gold");
            Create(1000, "Silver");
            // A duplicate name in the same shop raises a plain FaultException. The same name in
            // shop 1001 is accepted.
            Assert.Throws<FaultException>(() => service.CreateCustomerGroup(new CreateCustomerGroupRequest { ShopId = 1000, Name = "Gold" }));
            Create(1001, "Gold");

            service.UpdateCustomerGroup(new UpdateCustomerGroupRequest { Id = id, Name = "Platinum" });
            Assert.Equal("Platinum", service.GetCustomerGroup(new GetCustomerGroupRequest { Id = id }).CustomerGroup.Name);
            service.DeleteCustomerGroup(new DeleteCustomerGroupRequest { Id = id });
            // After the rename and the delete, only "Silver" is left in shop 1000.
            Assert.Equal(new[] { "Silver" }, service.GetCustomerGroups(new GetCustomerGroupsRequest { ShopId = 1000 }).CustomerGroups.Select(g => g.Name));
        }

        [Fact]
        public void AddsAndRemovesGroupMembers()
        {
            long a = Create(1002, "A"), b = Create(1002, "B");
            var ann = Add(new Customer { ShopId = 1002, LastName = "Ann" }).CustomerId;
            var bob = Add(new Customer { ShopId = 1002, LastName = "Bob" }).CustomerId;
            service.AddCustomerToGroups(new AddCustomerToGroupsRequest { GroupIds = new List<long> { a, b }, CustomerId = ann });
            // Ann is already in group A from the previous call. The listing below still shows her
            // once, so adding an existing member does not duplicate her.
            service.AddCustomersToGroup(new AddCustomersToGroupRequest { CustomerIds = new List<long> { ann, bob }, CustomerGroupId = a });

            Assert.Equal(new[] { "Ann", "Bob" }, service.GetCustomersByGroup(new GetCustomersByGroupRequest { CustomerGroupId = a }).Customers.Select(c => c.LastName));
            // Every group of shop 1002 is listed for Bob, A then B, with IsAssociated true only
            // for A, the group he joined.
            Assert.Equal(new[] { true, false }, service.GetCustomerGroupsForAssociation(new GetCustomerGroupsForAssociationRequest { ShopId = 1002, CustomerId = bob }).CustomerGroups.Select(g => g.IsAssociated));
            service.RemoveCustomerFromGroup(new RemoveCustomerFromGroupRequest { CustomerGroupId = a, CustomerId = ann });
            // Removing Ann from A leaves Bob as the only member.
            Assert.Equal(bob, service.GetCustomersByGroup(new GetCustomersByGroupRequest { CustomerGroupId = a }).Customers.Single().CustomerId);
        }

        [Fact]
        public void PutsGroupsOnProductsAndDepartments()
        {
            long a = Create(1003, "A"), b = Create(1003, "B");
            var product = Add(new Product { ShopId = 1003 }).ProductId;
            var department = Add(new Department { ShopId = 1003 }).DepartmentId;
            service.AddProductToGroups(new AddProductToGroupsRequest { GroupIds = new List<long> { a }, ProductId = product });
            service.AddDepartmentToGroups(new AddDepartmentToGroupsRequest { GroupIds = new List<long> { b }, DepartmentId = department });

            Assert.Equal(a, service.GetCustomerGroupsByProduct(new GetCustomerGroupsByProductRequest { ProductId = product }).CustomerGroups.Single().CustomerGroupId);
            // For the product, the unassociated groups are those of the shop not linked to it:
            // here B, which was linked only to the department.
            Assert.Equal(b, service.GetUnAssociatedCustomerGroupsByProduct(new GetUnAssociatedCustomerGroupsByProductRequest { ProductId = product }).CustomerGroups.Single().CustomerGroupId);
            // The association list covers both groups, in order A then B, and marks only A as
            // linked to the product.
            Assert.Equal(new[] { true, false }, service.GetCustomerGroupsForProductAssociation(new GetCustomerGroupsForProductAssociationRequest { ShopId = 1003, ProductId = product }).CustomerGroups.Select(g => g.IsAssociated));
            Assert.Equal(b, service.GetCustomerGroupsByDepartment(new GetCustomerGroupsByDepartmentRequest { DepartmentId = department }).CustomerGroups.Single().CustomerGroupId);
            Assert.Equal(a, service.GetUnAssociatedCustomerGroupsByDepartment(new GetUnAssociatedCustomerGroupsByDepartmentRequest { DepartmentId = department }).CustomerGroups.Single().CustomerGroupId);
            // For the department, the flags are reversed: only B is linked.
            Assert.Equal(new[] { false, true }, service.GetCustomerGroupsForDepartmentAssociation(new GetCustomerGroupsForDepartmentAssociationRequest { ShopId = 1003, DepartmentId = department }).CustomerGroups.Select(g => g.IsAssociated));

            service.RemoveFromProduct(new RemoveFromProductRequest { CustomerGroupId = a, ProductId = product });
            service.RemoveFromDepartment(new RemoveFromDepartmentRequest { CustomerGroupId = b, DepartmentId = department });
            // After each link is removed, neither the product nor the department has any group.
            Assert.Empty(service.GetCustomerGroupsByProduct(new GetCustomerGroupsByProductRequest { ProductId = product }).CustomerGroups);
            Assert.Empty(service.GetCustomerGroupsByDepartment(new GetCustomerGroupsByDepartmentRequest { DepartmentId = department }).CustomerGroups);
        }

        [Fact]
        public void MaintainsGroupDiscounts()
        {
            var group = Create(1004, "VIP");
            // This discount belongs to a customer, not a group. The by-shop listing below must
            // leave it out and return only the group discount.
            Add(new Discount { ShopId = 1004, CustomerId = 1, Name = "Customer's own" });
            var id = service.CreateCustomerGroupDiscount(new CreateCustomerGroupDiscountRequest { CustomerGroupDiscount = new CustomerGroupDiscount { CustomerGroupId = group, Name = "VIP 10%", Amount = 10, IsPercentage = true } }).DiscountId;
            var discount = service.GetCustomerGroupDiscountById(new GetCustomerGroupDiscountByIdRequest { DiscountId = id }).CustomerGroupDiscount;
            // The discount as read back is changed and sent back in full, so the update carries
            // all of its other fields unchanged.
            discount.Amount = 12;
            service.UpdateCustomerGroupDiscount(new UpdateCustomerGroupDiscountRequest { CustomerGroupDiscount = discount });

            Assert.Equal(12, service.GetCustomerGroupDiscountByGroup(new GetCustomerGroupDiscountByGroupRequest { CustomerGroupId = group }).CustomerGroupDiscounts.Single().Amount);
            Assert.Equal(id, service.GetCustomerGroupDiscountByShop(new GetCustomerGroupDiscountByShopRequest { ShopId = 1004 }).CustomerGroupDiscounts.Single().DiscountId);
            service.DeleteCustomerGroupDiscount(new DeleteCustomerGroupDiscountRequest { DiscountId = id });
            // After deletion, the shop has no group discount, while the customer's own discount is
            // still never listed.
            Assert.Empty(service.GetCustomerGroupDiscountByShop(new GetCustomerGroupDiscountByShopRequest { ShopId = 1004 }).CustomerGroupDiscounts);
        }
    }
}

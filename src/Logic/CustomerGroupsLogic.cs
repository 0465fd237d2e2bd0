/*
 * Manages the customer groups of each shop together with their link tables to customers, products
 * and departments. Each public method opens its own data context, and most reads project groups to
 * the DTO through Select, ordered by name. CheckUnique keeps group names unique within a shop and
 * runs before create and rename. The Add methods insert only links that are not there yet, and the
 * Remove methods delete links straight in the database.
 */
namespace Telravex.Acs.Services
{
    using System.Collections.Generic;
    using System.Linq;
    using System.ServiceModel;
    using Microsoft.EntityFrameworkCore;
    using Telravex.Acs.Dal;
    using Telravex.Acs.Services.Messages.CustomerGroups;
    using Telravex.Exceptions;
    using CustomerGroupDto = Telravex.Acs.Dto.CustomerGroups.CustomerGroup;

    public static class CustomerGroupsLogic
    {
        public static void Create(CreateCustomerGroupRequest request)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Passing 0 as the id to leave out means every same-named group already in the
                // shop counts as a clash.
                CheckUnique(db, request.ShopId, request.Name, 0);
                db.CustomerGroups.Add(new CustomerGroup { ShopId = request.ShopId, Name = request.Name });
                db.SubmitChanges();
            }
        }

        public static void Update(UpdateCustomerGroupRequest request)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var group = db.CustomerGroups.Find(request.Id) ?? throw new RecordNotFoundException<CustomerGroup>();
                // The group's own id is left out, so saving a group under its current name passes.
                // The shop comes from the stored group, not from the request.
                CheckUnique(db, group.ShopId, request.Name, group.CustomerGroupId);
                group.Name = request.Name;
                db.SubmitChanges();
            }
        }

        public static void Delete(long id)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // The group's removal is saved only at the final SubmitChanges, while each
                // ExecuteDelete below runs against the database at once. So the customer, product
                // and department links and the group's discounts are deleted before the group row
                // itself goes.
                db.CustomerGroups.Remove(db.CustomerGroups.Find(id) ?? throw new RecordNotFoundException<CustomerGroup>());
                db.CustomerGroupCustomers.Where(l => l.CustomerGroupId == id).ExecuteDelete();
                db.CustomerGroupProducts.Where(l => l.CustomerGroupId == id).ExecuteDelete();
                db.CustomerGroupDepartments.Where(l => l.CustomerGroupId == id).ExecuteDelete();
                db.Discounts.Where(d => d.CustomerGroupId == id).ExecuteDelete();
                db.SubmitChanges();
            }
        }

        public static CustomerGroupDto GetById(long id)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Unlike the list reads, a missing id throws RecordNotFoundException.
                return Select(db.CustomerGroups.Where(g => g.CustomerGroupId == id)).FirstOrDefault() ?? throw new RecordNotFoundException<CustomerGroup>();
            }
        }

        public static List<CustomerGroupDto> GetAll(long shopId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                return Select(db.CustomerGroups.Where(g => g.ShopId == shopId)).ToList();
            }
        }

        public static List<CustomerGroupDto> GetAll(long shopId, long customerId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Lists every group of the shop and sets IsAssociated where a link to the given
                // customer exists. The flag is worked out inside the query as one subquery per
                // group.
                return db.CustomerGroups.Where(g => g.ShopId == shopId).OrderBy(g => g.Name)
                    .Select(g => new CustomerGroupDto { CustomerGroupId = g.CustomerGroupId, ShopId = g.ShopId, Name = g.Name,
                        IsAssociated = db.CustomerGroupCustomers.Any(l => l.CustomerGroupId == g.CustomerGroupId && l.CustomerId == customerId) })
                    .ToList();
            }
        }

        public static void AddCustomerToGroups(List<long> groupIds, long customerId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Reads the customer's existing links so only new ones are inserted. Except also
                // drops repeats: groupIds [1, 2, 2, 3] with 2 already linked adds links to 1 and 3
                // only.
                var linked = db.CustomerGroupCustomers.Where(l => l.CustomerId == customerId).Select(l => l.CustomerGroupId).ToList();
                db.CustomerGroupCustomers.AddRange(groupIds.Except(linked).Select(g => new CustomerGroupCustomer { CustomerGroupId = g, CustomerId = customerId }));
                db.SubmitChanges();
            }
        }

        public static void AddCustomersToGroup(List<long> customerIds, long groupId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // The same pattern from the group side: customer ids already in the group, and ids
                // given twice, add no row.
                var linked = db.CustomerGroupCustomers.Where(l => l.CustomerGroupId == groupId).Select(l => l.CustomerId).ToList();
                db.CustomerGroupCustomers.AddRange(customerIds.Except(linked).Select(c => new CustomerGroupCustomer { CustomerGroupId = groupId, CustomerId = c }));
                db.SubmitChanges();
            }
        }

        public static void RemoveCustomerFromGroup(long groupId, long customerId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Deletes at once without SubmitChanges, and a missing link is a silent no-op.
                db.CustomerGroupCustomers.Where(l => l.CustomerGroupId == groupId && l.CustomerId == customerId).ExecuteDelete();
            }
        }

        public static List<Customer> GetCustomers(long groupId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Only customers linked to the group are returned, ordered by last name and then
                // first name.
                return db.Customers.Where(c => db.CustomerGroupCustomers.Any(l => l.CustomerGroupId == groupId && l.CustomerId == c.CustomerId))
                    .OrderBy(c => c.LastName).ThenBy(c => c.FirstName).ToList();
            }
        }

        public static void AddProductToGroups(List<long> groupIds, long productId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // The same Except step as for customers: groups already linked to the product, or
                // group ids given twice, add no row.
                var linked = db.CustomerGroupProducts.Where(l => l.ProductId == productId).Select(l => l.CustomerGroupId).ToList();
                db.CustomerGroupProducts.AddRange(groupIds.Except(linked).Select(g => new CustomerGroupProduct { CustomerGroupId = g, ProductId = productId }));
                db.SubmitChanges();
            }
        }

        public static void AddDepartmentToGroups(List<long> groupIds, long departmentId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var linked = db.CustomerGroupDepartments.Where(l => l.DepartmentId == departmentId).Select(l => l.CustomerGroupId).ToList();
                // The same Except step for departments.
                db.CustomerGroupDepartments.AddRange(groupIds.Except(linked).Select(g => new CustomerGroupDepartment { CustomerGroupId = g, DepartmentId = departmentId }));
                db.SubmitChanges();
            }
        }

        public static void RemoveProductFromGroup(long groupId, long productId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                db.CustomerGroupProducts.Where(l => l.CustomerGroupId == groupId && l.ProductId == productId).ExecuteDelete();
            }
        }

        public static void RemoveDepartmentFromGroup(long groupId, long departmentId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                db.CustomerGroupDepartments.Where(l => l.CustomerGroupId == groupId && l.DepartmentId == departmentId).ExecuteDelete();
            }
        }

        public static List<CustomerGroupDto> GetByProduct(long productId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                return Select(db.CustomerGroups.Where(g => db.CustomerGroupProducts.Any(l => l.CustomerGroupId == g.CustomerGroupId && l.ProductId == productId))).ToList();
            }
        }

        public static List<CustomerGroupDto> GetByDepartment(long departmentId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                return Select(db.CustomerGroups.Where(g => db.CustomerGroupDepartments.Any(l => l.CustomerGroupId == g.CustomerGroupId && l.DepartmentId == departmentId))).ToList();
            }
        }

        public static List<CustomerGroupDto> GetUnAssociatedForProduct(long productId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // The shop is taken from the product. When the product does not exist,
                // FirstOrDefault yields 0, so only groups with ShopId 0 are considered.
                var shopId = db.Products.Where(p => p.ProductId == productId).Select(p => p.ShopId).FirstOrDefault();
                // Keeps the shop's groups that have no link to this product.
                return Select(db.CustomerGroups.Where(g => g.ShopId == shopId && !db.CustomerGroupProducts.Any(l => l.CustomerGroupId == g.CustomerGroupId && l.ProductId == productId))).ToList();
            }
        }

        public static List<CustomerGroupDto> GetUnAssociatedForDepartment(long departmentId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // As for products, a missing department gives shopId 0.
                var shopId = db.Departments.Where(d => d.DepartmentId == departmentId).Select(d => d.ShopId).FirstOrDefault();
                return Select(db.CustomerGroups.Where(g => g.ShopId == shopId && !db.CustomerGroupDepartments.Any(l => l.CustomerGroupId == g.CustomerGroupId && l.DepartmentId == departmentId))).ToList();
            }
        }

        /// <summary>
        /// The argument order is product id first and group id second, the reverse of
        /// RemoveProductFromGroup.
        /// </summary>
        public static bool IsProductInGroup(long productId, long groupId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                return db.CustomerGroupProducts.Any(l => l.CustomerGroupId == groupId && l.ProductId == productId);
            }
        }

        public static bool IsDepartmentInGroup(long departmentId, long groupId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                return db.CustomerGroupDepartments.Any(l => l.CustomerGroupId == groupId && l.DepartmentId == departmentId);
            }
        }

        private static IQueryable<CustomerGroupDto> Select(IQueryable<CustomerGroup> groups)
        {
            // IsAssociated is not set here, so it keeps its default. Only the GetAll overload that
            // takes a customer fills it.
            return groups.OrderBy(g => g.Name).Select(g => new CustomerGroupDto { CustomerGroupId = g.CustomerGroupId, ShopId = g.ShopId, Name = g.Name });
        }

        private static void CheckUnique(TelravexCommerceServerDataContext db, long shopId, string name, long id)
        {
            // The group being renamed is excluded by id. Any other group in the same shop with the
            // same name throws a FaultException carrying that name.
            if (db.CustomerGroups.Any(g => g.ShopId == shopId && g.Name == name && g.CustomerGroupId != id))
            {
                throw new FaultException(string.Format("A customer group named {0} already exists.", name));
            }
        }
    }
}

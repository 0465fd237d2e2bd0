/*
 * Maps customer groups and the three link tables that tie a group to customers, products and
 * departments by id, as EF Core sets on the shared data context.
 */
namespace Telravex.Acs.Dal
{
    using Microsoft.EntityFrameworkCore;

    public class CustomerGroup
    {
        public long CustomerGroupId { get; set; }
        public long ShopId { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// One row per customer in a group, so a customer in two groups has two rows.
    /// </summary>
    public class CustomerGroupCustomer
    {
        public long CustomerGroupCustomerId { get; set; }
        public long CustomerGroupId { get; set; }
        public long CustomerId { get; set; }
    }

    public class CustomerGroupProduct
    {
        public long CustomerGroupProductId { get; set; }
        public long CustomerGroupId { get; set; }
        public long ProductId { get; set; }
    }

    /// <summary>
    /// Department links sit beside product links, so a group can be tied to whole departments as
    /// well as to single products.
    /// </summary>
    public class CustomerGroupDepartment
    {
        public long CustomerGroupDepartmentId { get; set; }
        public long CustomerGroupId { get; set; }
        public long DepartmentId { get; set; }
    }

    public partial class TelravexCommerceServerDataContext
    {
        public DbSet<CustomerGroup> CustomerGroups { get; set; }
        public DbSet<CustomerGroupCustomer> CustomerGroupCustomers { get; set; }
        public DbSet<CustomerGroupProduct> CustomerGroupProducts { get; set; }
        public DbSet<CustomerGroupDepartment> CustomerGroupDepartments { get; set; }
    }
}

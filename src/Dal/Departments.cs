namespace Telravex.Acs.Dal
{
    using Microsoft.EntityFrameworkCore;

    public class Department
    {
        public long DepartmentId { get; set; }
        public long ShopId { get; set; }
        public long? ParentId { get; set; }
        public string Name { get; set; }
        public bool IsHidden { get; set; }
    }

    public partial class TelravexCommerceServerDataContext
    {
        public DbSet<Department> Departments { get; set; }
    }
}

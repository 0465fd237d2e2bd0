namespace Telravex.Acs.Dal
{
    using Microsoft.EntityFrameworkCore;

    public class ProductType
    {
        public long ProductTypeId { get; set; }
        public long ShopId { get; set; }
        public string Name { get; set; }
    }

    public partial class TelravexCommerceServerDataContext
    {
        public DbSet<ProductType> ProductTypes { get; set; }
    }
}

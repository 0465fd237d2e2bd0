/*
 * Manufacturer entity scoped to a shop by ShopId, with an active flag, and its set on the shared
 * data context.
 */
namespace Telravex.Acs.Dal
{
    using Microsoft.EntityFrameworkCore;

    public class Manufacturer
    {
        public long ManufacturerId { get; set; }
        public long ShopId { get; set; }
        public string Name { get; set; }
        public bool IsActive { get; set; }
    }

    public partial class TelravexCommerceServerDataContext
    {
        public DbSet<Manufacturer> Manufacturers { get; set; }
    }
}

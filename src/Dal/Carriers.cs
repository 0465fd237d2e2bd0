/*
 * Maps carriers, each tied to a shop by ShopId and carrying an active flag, as an EF Core set on
 * the shared data context.
 */
namespace Telravex.Acs.Dal
{
    using Microsoft.EntityFrameworkCore;

    public class Carrier
    {
        public long CarrierId { get; set; }
        public long ShopId { get; set; }
        public string Name { get; set; }
        public bool IsActive { get; set; }
    }

    public partial class TelravexCommerceServerDataContext
    {
        public DbSet<Carrier> Carriers { get; set; }
    }
}

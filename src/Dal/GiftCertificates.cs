/*
 * Gift certificate entity, a named amount scoped to a shop, and its set on the shared data
 * context.
 */
namespace Telravex.Acs.Dal
{
    using Microsoft.EntityFrameworkCore;

    public class GiftCertificate
    {
        public long GiftCertificateId { get; set; }
        public long ShopId { get; set; }
        public string Name { get; set; }
        public decimal Amount { get; set; }
    }

    public partial class TelravexCommerceServerDataContext
    {
        public DbSet<GiftCertificate> GiftCertificates { get; set; }
    }
}

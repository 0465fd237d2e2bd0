/*
 * Recurring profiles set a cycle length as InitialCycleDuration counted in DurationModifier units,
 * and ProductRecurringProfile links products to profiles; all three are registered on the shared
 * data context.
 */
namespace Telravex.Acs.Dal
{
    using Microsoft.EntityFrameworkCore;

    public class RecurringProfile
    {
        public long RecurringProfileId { get; set; }
        public long ShopId { get; set; }
        public string Name { get; set; }
        public int InitialCycleDuration { get; set; }
        /// <summary>
        /// Points at a seeded DurationModifier row: 1 Days, 2 Weeks, 3 Months or 4 Years. For
        /// example, an InitialCycleDuration of 2 with id 3 reads as two months.
        /// </summary>
        public long DurationModifierId { get; set; }
        public bool IsActive { get; set; }
    }

    public class DurationModifier
    {
        public long DurationModifierId { get; set; }
        public string Name { get; set; }
    }

    public class ProductRecurringProfile
    {
        public long ProductRecurringProfileId { get; set; }
        public long ProductId { get; set; }
        public long RecurringProfileId { get; set; }
    }

    public partial class TelravexCommerceServerDataContext
    {
        public DbSet<RecurringProfile> RecurringProfiles { get; set; }
        public DbSet<DurationModifier> DurationModifiers { get; set; }
        public DbSet<ProductRecurringProfile> ProductRecurringProfiles { get; set; }
    }
}

/*
 * Recurring profile of a shop: a name, an initial cycle duration and a duration modifier id;
 * ShopId and DurationModifierId must be 1 or more.
 */
namespace Telravex.Acs.Dto.RecurringProfiles
{
    using System.ComponentModel.DataAnnotations;

    public class RecurringProfile
    {
        public long Id { get; set; }
        [Range(1, long.MaxValue)] public long ShopId { get; set; }
        [Required] public string Name { get; set; }
        public int InitialCycleDuration { get; set; }
        [Range(1, long.MaxValue)] public long DurationModifierId { get; set; }
        public bool IsActive { get; set; }
        public bool IsAssociated { get; set; }
    }
}

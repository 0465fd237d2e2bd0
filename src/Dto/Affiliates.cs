/*
 * Affiliate record passed in and out of the affiliate services; ShopId must be 1 or more, and Code
 * and Name must be non-empty.
 */
namespace Telravex.Acs.Dto.Affiliates
{
    using System.ComponentModel.DataAnnotations;

    public class Affiliate
    {
        public long Id { get; set; }
        [Range(1, long.MaxValue)] public long ShopId { get; set; }
        [Required] public string Code { get; set; }
        [Required] public string Name { get; set; }
        public bool IsActive { get; set; }
    }
}

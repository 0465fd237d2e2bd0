/*
 * A shop's named price tier, with no validation attributes.
 */
namespace Telravex.Acs.Dto.PriceTiers
{
    public class PriceTier
    {
        public long Id { get; set; }
        public long ShopId { get; set; }
        public string Name { get; set; }
    }
}

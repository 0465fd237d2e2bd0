/*
 * A shop's customer group by id and name, with an IsAssociated flag.
 */
namespace Telravex.Acs.Dto.CustomerGroups
{
    public class CustomerGroup
    {
        public long CustomerGroupId { get; set; }
        public long ShopId { get; set; }
        public string Name { get; set; }
        public bool IsAssociated { get; set; }
    }
}

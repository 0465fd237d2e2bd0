namespace Telravex.Acs.Dal
{
    using Microsoft.EntityFrameworkCore;

    public class Shop
    {
        public long ShopId { get; set; }
        public string Name { get; set; }
    }

    public class ShopConfiguration
    {
        public long ShopConfigurationId { get; set; }
        public long ShopId { get; set; }
        public string Type { get; set; }
        public string Key { get; set; }
        public string Value { get; set; }
    }

    public partial class TelravexCommerceServerDataContext
    {
        public DbSet<Shop> Shops { get; set; }
        public DbSet<ShopConfiguration> ShopConfigurations { get; set; }
    }
}

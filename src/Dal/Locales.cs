namespace Telravex.Acs.Dal
{
    using Microsoft.EntityFrameworkCore;

    public class Locale
    {
        public long LocaleId { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
    }

    public partial class TelravexCommerceServerDataContext
    {
        public DbSet<Locale> Locales { get; set; }
    }
}

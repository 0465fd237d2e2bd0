/*
 * Locale entities plus per-shop link rows that switch a locale on or off for a shop, registered on
 * the shared data context; ShopLocale joins Shop and Locale by id.
 */
namespace Telravex.Acs.Dal
{
    using Microsoft.EntityFrameworkCore;

    public class Locale
    {
        public long LocaleId { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
    }

    public class ShopLocale
    {
        public long ShopLocaleId { get; set; }
        public long ShopId { get; set; }
        public long LocaleId { get; set; }
        public bool IsActive { get; set; }
    }

    public partial class TelravexCommerceServerDataContext
    {
        public DbSet<Locale> Locales { get; set; }
        public DbSet<ShopLocale> ShopLocales { get; set; }
    }
}

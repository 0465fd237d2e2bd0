/*
 * Reads locales one at a time, all together or through a shop's locale links, and creates a locale
 * on demand by code. The two shop methods share ReadByShop and differ only in its active flag.
 */
namespace Telravex.Acs.Logic
{
    using System.Linq;
    using Telravex.Acs.Dal;
    using Telravex.Acs.Services.Messages.Locales;

    public static class LocalesLogic
    {
        public static LocaleResponse GetLocale(GetLocaleRequest request)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Null inside the response when the id is unknown.
                return new LocaleResponse { Locale = db.Locales.Find(request.LocaleId) };
            }
        }

        public static LocalesResponse GetLocalesAll(GetLocalesAllRequest request)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                return new LocalesResponse { Locales = db.Locales.OrderBy(l => l.Code).ToList() };
            }
        }

        public static LocalesResponse GetLocalesByShop(GetLocalesByShopRequest request)
        {
            return ReadByShop(request.ShopId, false);
        }

        public static LocalesResponse GetActiveLocalesByShop(GetLocalesByShopRequest request)
        {
            return ReadByShop(request.ShopId, true);
        }

        public static LocaleResponse GetOrCreateLocaleByCode(GetOrCreateLocaleByCodeRequest request)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var locale = db.Locales.FirstOrDefault(l => l.Code == request.Code);
                if (locale == null)
                {
                    // With no name given the code is used, so code "fr-FR" and a null name store a
                    // locale named "fr-FR".
                    locale = new Locale { Code = request.Code, Name = request.Name ?? request.Code };
                    db.Locales.Add(locale);
                    db.SubmitChanges();
                }
                return new LocaleResponse { Locale = locale };
            }
        }

        private static LocalesResponse ReadByShop(long shopId, bool active)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var locales = from s in db.ShopLocales
                              join l in db.Locales on s.LocaleId equals l.LocaleId
                              where s.ShopId == shopId && (!active || s.IsActive)
                              orderby l.Code
                              select l;
                return new LocalesResponse { Locales = locales.ToList() };
            }
        }
    }
}

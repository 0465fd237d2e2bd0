/*
 * Tests LocaleService. GetOrCreateLocaleByCode returns the existing locale for a known code and
 * creates one otherwise. GetLocale reads a locale by id. The per-shop lists follow ShopLocale rows
 * written straight to the data context.
 */
using System.Linq;
using System.ServiceModel;
using Telravex.Acs.Dal;
using Telravex.Acs.Services;
using Telravex.Acs.Services.Faults;
using Telravex.Acs.Services.Messages.Locales;
using Xunit;

namespace Telravex.Acs.Tests
{
    public class LocaleServiceTests
    {
        private readonly LocaleService service = new LocaleService();

        [Fact]
        public void GetsOrCreatesALocaleByCodeAndReadsIt()
        {
            var created = service.GetOrCreateLocaleByCode(new GetOrCreateLocaleByCodeRequest { Code = "fr-LS", Name = "French" }).Locale;
            // The second call, with the same code and no name, returns the first locale's id
            // instead of creating another locale.
            Assert.Equal(created.LocaleId, service.GetOrCreateLocaleByCode(new GetOrCreateLocaleByCodeRequest { Code = "fr-LS" }).Locale.LocaleId);
            Assert.Equal("French", service.GetLocale(new GetLocaleRequest { LocaleId = created.LocaleId }).Locale.Name);
            Assert.Contains("fr-LS", service.GetLocalesAll(new GetLocalesAllRequest()).Locales.Select(l => l.Code));
            // An id with no row gives a null Locale, not a fault.
            Assert.Null(service.GetLocale(new GetLocaleRequest { LocaleId = long.MaxValue }).Locale);
            // A request without a code is refused with a ValidationFault.
            Assert.Throws<FaultException<ValidationFault>>(() => service.GetOrCreateLocaleByCode(new GetOrCreateLocaleByCodeRequest()));
        }

        [Fact]
        public void ListsAShopsLocalesAllOrActive()
        {
            var active = service.GetOrCreateLocaleByCode(new GetOrCreateLocaleByCodeRequest { Code = "es-LS" }).Locale.LocaleId;
            var inactive = service.GetOrCreateLocaleByCode(new GetOrCreateLocaleByCodeRequest { Code = "it-LS" }).Locale.LocaleId;
            // In shop 950, es-LS is active and it-LS is inactive. Shop 951's active it-LS link
            // must not put it-LS into shop 950's active list.
            using (var db = new TelravexCommerceServerDataContext())
            {
                db.ShopLocales.Add(new ShopLocale { ShopId = 950, LocaleId = active, IsActive = true });
                db.ShopLocales.Add(new ShopLocale { ShopId = 950, LocaleId = inactive, IsActive = false });
                db.ShopLocales.Add(new ShopLocale { ShopId = 951, LocaleId = inactive, IsActive = true });
                db.SubmitChanges();
            }

            // The full list for shop 950 holds both codes, and the active list drops it-LS.
            Assert.Equal(new[] { "es-LS", "it-LS" }, service.GetLocalesByShop(new GetLocalesByShopRequest { ShopId = 950 }).Locales.Select(l => l.Code));
            Assert.Equal(new[] { "es-LS" }, service.GetActiveLocalesByShop(new GetLocalesByShopRequest { ShopId = 950 }).Locales.Select(l => l.Code));
        }
    }
}

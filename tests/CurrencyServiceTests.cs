/*
 * Tests CurrencyService for shops 20 to 23: creating, updating, deleting and reading currencies,
 * whose codes are unique only within one shop. Lookups by code are always scoped by ShopId, so the
 * same code can exist in two shops.
 */
using System.Linq;
using System.ServiceModel;
using Telravex.Acs.Services;
using Telravex.Acs.Services.Faults;
using Telravex.Acs.Services.Messages.Currencies;
using Xunit;

namespace Telravex.Acs.Tests
{
    public class CurrencyServiceTests
    {
        private readonly CurrencyService service = new CurrencyService();

        [Fact]
        public void CreatesUpdatesAndDeletesACurrency()
        {
            var id = service.CreateCurrency(new CreateCurrencyRequest { ShopId = 20, Code = "NZD", Description = "NZ dollar" }).CurrencyId;
            // Creating a code the shop already holds returns the existing id, with no new row and
            // no fault, even without a description.
            Assert.Equal(id, service.CreateCurrency(new CreateCurrencyRequest { ShopId = 20, Code = "NZD" }).CurrencyId);

            service.UpdateCurrency(new UpdateCurrencyRequest { Id = id, Code = "NZD", Description = "New Zealand dollar", IsHidden = true });
            var currency = service.ReadCurrencyByCode(new ReadCurrencyByCodeRequest { ShopId = 20, Code = "NZD" }).Currency;
            Assert.Equal("New Zealand dollar", currency.Description);
            Assert.True(currency.IsHidden);

            service.DeleteCurrency(new DeleteCurrencyRequest { Id = id });
            // After deletion, a lookup by code raises UnexpectedFault, not a validation fault.
            Assert.Throws<FaultException<UnexpectedFault>>(() => service.ReadCurrencyByCode(new ReadCurrencyByCodeRequest { ShopId = 20, Code = "NZD" }));
            // A create without a Code fails validation.
            Assert.Throws<FaultException<ValidationFault>>(() => service.CreateCurrency(new CreateCurrencyRequest { ShopId = 20 }));
        }

        [Fact]
        public void UpdateRefusesACodeThatAnotherCurrencyOfTheShopHolds()
        {
            var usd = service.CreateCurrency(new CreateCurrencyRequest { ShopId = 21, Code = "XUS" }).CurrencyId;
            var eur = service.CreateCurrency(new CreateCurrencyRequest { ShopId = 21, Code = "XEU" }).CurrencyId;
            var other = service.CreateCurrency(new CreateCurrencyRequest { ShopId = 23, Code = "XEU" }).CurrencyId;

            // Renaming eur to a code that usd already holds in the same shop is refused. The
            // lookup below confirms that eur kept "XEU".
            Assert.Throws<FaultException<ValidationFault>>(() => service.UpdateCurrency(new UpdateCurrencyRequest { Id = eur, Code = "XUS", Description = "taken" }));
            // The same rename is allowed in shop 23, where no other currency holds "XUS".
            service.UpdateCurrency(new UpdateCurrencyRequest { Id = other, Code = "XUS" });

            // GetCurrencyIdByCode takes a CreateCurrencyRequest as its request type and uses only
            // its ShopId and Code.
            Assert.Equal(eur, service.GetCurrencyIdByCode(new CreateCurrencyRequest { ShopId = 21, Code = "XEU" }).CurrencyId);
            Assert.Equal(usd, service.GetCurrencyIdByCode(new CreateCurrencyRequest { ShopId = 21, Code = "XUS" }).CurrencyId);
            Assert.Equal(other, service.GetCurrencyIdByCode(new CreateCurrencyRequest { ShopId = 23, Code = "XUS" }).CurrencyId);
        }

        [Fact]
        public void ReadsAShopsVisibleAndAllCurrencies()
        {
            service.CreateCurrency(new CreateCurrencyRequest { ShopId = 22, Code = "GBP" });
            service.CreateCurrency(new CreateCurrencyRequest { ShopId = 22, Code = "JPY", IsHidden = true });

            // ReadCurrencies skips the hidden JPY, while ReadAllCurrencies returns both. The names
            // are sorted so that the service's order doesn't matter.
            Assert.Equal("GBP", Assert.Single(service.ReadCurrencies(new ReadCurrenciesRequest { ShopId = 22 }).Currencies).Code);
            Assert.Equal(new[] { "GBP", "JPY" }, service.ReadAllCurrencies(new ReadAllCurrenciesRequest { ShopId = 22 }).Currencies.Select(c => c.Code).OrderBy(c => c));
            // A request without a ShopId fails validation.
            Assert.Throws<FaultException<ValidationFault>>(() => service.ReadAllCurrencies(new ReadAllCurrenciesRequest()));
        }
    }
}

/*
 * Runs the shipping-method price service against the shared test database. It seeds one method in
 * shop 1450 and currencies through TestDatabase.Add, then adds, updates, reads and removes
 * per-currency prices through the service. Each failure case is checked through the fault detail
 * code the service raises.
 */
using System;
using System.ServiceModel;
using Telravex.Acs.Dal;
using Telravex.Acs.Services;
using Telravex.Acs.Services.Faults;
using Telravex.Acs.Services.Messages.ShippingMethodPrices;
using Xunit;
using static Telravex.Acs.Tests.TestDatabase;
using Detail = Telravex.Acs.Services.Messages.ShippingMethodPrices.ShippingMethodPriceFault.FaultDetail;

namespace Telravex.Acs.Tests
{
    public class ShippingMethodPriceServiceTests
    {
        private readonly ShippingMethodPriceService service = new ShippingMethodPriceService();

        /// <summary>
        /// Passes only if the call throws a FaultException carrying a ShippingMethodPriceFault
        /// whose inner detail code equals the expected one; any other exception fails the test.
        /// </summary>
        private static void Fault(Detail detail, Action call)
        {
            Assert.Equal(detail, Assert.Throws<FaultException<ShippingMethodPriceFault>>(call).Detail.Detail);
        }

        [Fact]
        public void MaintainsAMethodsPricesPerCurrency()
        {
            var methodId = Add(new ShippingMethod { ShopId = 1450, Name = "Ground", IsActive = true }).ShippingMethodId;
            Add(new Currency { ShopId = 1450, Code = "USD" });
            Add(new Currency { ShopId = 1450, Code = "GBP" });
            // EUR belongs to shop 1451, not to the method's shop 1450, which is why adding an EUR
            // price below fails with CurrencyNotFound.
            Add(new Currency { ShopId = 1451, Code = "EUR" });

            service.Add(new AddShippingMethodPriceRequest { ShippingMethodId = methodId, CurrencyCode = "USD", Price = 5 });
            service.Add(new AddShippingMethodPriceRequest { ShippingMethodId = methodId, CurrencyCode = "GBP", Price = 4 });
            service.UpdateByShippingMethodAndCurrency(new UpdateShippingMethodPriceByShippingMethodAndCurrencyRequest { ShippingMethodId = methodId, CurrencyCode = "USD", Price = 6 });
            Assert.Equal(6, service.ReadByShippingMethodAndCurrency(new GetShippingMethodPriceByCurrencyRequest { ShippingMethodId = methodId, CurrencyCode = "USD" }).ShippingMethodPrice.Price);

            service.Remove(new RemoveShippingMethodPriceByShippingMethodAndCurrencyRequest { ShippingMethodId = methodId, CurrencyCode = "GBP" });
            // Once GBP is removed only the USD row is left, and it holds the updated 6 rather than
            // the first 5.
            Assert.Equal(6, Assert.Single(service.ReadByShippingMethod(new GetShippingMethodPricesByShippingMethodRequest { ShippingMethodId = methodId }).ShippingMethodPrices).Price);
            // Reading a removed currency gives a response with a null price rather than a fault.
            Assert.Null(service.ReadByShippingMethodAndCurrency(new GetShippingMethodPriceByCurrencyRequest { ShippingMethodId = methodId, CurrencyCode = "GBP" }).ShippingMethodPrice);

            Fault(Detail.CurrencyNotFound, () => service.Add(new AddShippingMethodPriceRequest { ShippingMethodId = methodId, CurrencyCode = "EUR", Price = 1 }));
            // No shipping method has id 9991450, so the add fails with the NoForiegnKey code.
            Fault(Detail.NoForiegnKey, () => service.Add(new AddShippingMethodPriceRequest { ShippingMethodId = 9991450, CurrencyCode = "USD", Price = 1 }));
            // Without CurrencyCode the request fails validation, and the ValidationFault keys its
            // errors by property name.
            Assert.Contains("CurrencyCode", Assert.Throws<FaultException<ValidationFault>>(() => service.Add(new AddShippingMethodPriceRequest { ShippingMethodId = methodId })).Detail.Errors.Keys);
        }
    }
}

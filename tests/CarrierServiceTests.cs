/*
 * Tests CarrierService by chaining its calls, each feeding the id returned by the previous one
 * into the next request. Each test uses its own shop ids, so carriers made by one test never show
 * up in another test's shop lists.
 */
using System.Linq;
using System.ServiceModel;
using Telravex.Acs.Services;
using Telravex.Acs.Services.Faults;
using Telravex.Acs.Services.Messages.Carriers;
using Xunit;

namespace Telravex.Acs.Tests
{
    public class CarrierServiceTests
    {
        /// <summary>
        /// xUnit builds a new class instance for each test, so every test gets a fresh
        /// CarrierService.
        /// </summary>
        private readonly CarrierService service = new CarrierService();

        [Fact]
        public void MaintainsACarrier()
        {
            var id = service.CreateCarrier(new CreateCarrierRequest { ShopId = 10, Name = "UPS", IsActive = true }).CarrierId;
            service.UpdateCarrier(new UpdateCarrierRequest { CarrierId = id, Name = "UPS Ground", IsActive = true });
            Assert.Equal("UPS Ground", service.GetCarrier(new GetCarrierRequest { CarrierId = id }).Carrier.Name);

            service.DeleteCarrier(new DeleteCarrierRequest { CarrierId = id });
            // After deletion, both a read and an update of the id are expected to raise a
            // CarrierFault instead of returning an empty result.
            Assert.Throws<FaultException<CarrierFault>>(() => service.GetCarrier(new GetCarrierRequest { CarrierId = id }));
            Assert.Throws<FaultException<CarrierFault>>(() => service.UpdateCarrier(new UpdateCarrierRequest { CarrierId = id, Name = "x" }));
            // A create with no Name fails validation, and the fault's Errors are keyed by field
            // name.
            var fault = Assert.Throws<FaultException<ValidationFault>>(() => service.CreateCarrier(new CreateCarrierRequest { ShopId = 10 }));
            Assert.Contains("Name", fault.Detail.Errors.Keys);
        }

        [Fact]
        public void ListsAShopsCarriersAllOrActive()
        {
            service.CreateCarrier(new CreateCarrierRequest { ShopId = 11, Name = "DHL", IsActive = true });
            service.CreateCarrier(new CreateCarrierRequest { ShopId = 11, Name = "Post", IsActive = false });
            service.CreateCarrier(new CreateCarrierRequest { ShopId = 12, Name = "Other", IsActive = true });

            // Sorting the names makes the check independent of the service's return order, and the
            // shop 12 carrier must not appear.
            Assert.Equal(new[] { "DHL", "Post" }, service.GetCarriersByShop(new GetCarriersRequest { ShopId = 11 }).Carriers.Select(c => c.Name).OrderBy(n => n));
            // ReadActiveByShop leaves out the inactive "Post" carrier. A shop with no carriers
            // gives an empty list, not a fault.
            Assert.Equal("DHL", Assert.Single(service.ReadActiveByShop(new GetCarriersRequest { ShopId = 11 }).Carriers).Name);
            Assert.Empty(service.ReadActiveByShop(new GetCarriersRequest { ShopId = 13 }).Carriers);
        }
    }
}

/*
 * Tests the shipping-method service against the shared database. It covers create, update, read
 * and delete of a method with its prices, and the shop, carrier and currency faults. It also
 * covers the by-shop, by-carrier and active-in-currency listings, the eShip listing, and fetching
 * and saving a shipment's labels. Carrier seeds rows straight into the database. Create goes
 * through the service with a single price of 5 in one currency. Each test uses its own shop ids,
 * so rows that other tests leave in the shared database fall outside its queries.
 */
using System;
using System.Linq;
using System.ServiceModel;
using Telravex.Acs.Dal;
using Telravex.Acs.Services;
using Telravex.Acs.Services.Messages.ShippingMethods;
using Xunit;
using static Telravex.Acs.Tests.TestDatabase;
using Detail = Telravex.Acs.Services.Messages.ShippingMethods.ShippingMethodFault.FaultDetail;
using Price = Telravex.Acs.Dto.ShippingMethods.ShippingMethodPrice;

namespace Telravex.Acs.Tests
{
    public class ShippingMethodServiceTests
    {
        private readonly ShippingMethodService service = new ShippingMethodService();

        /// <summary>
        /// Adds the shop, one Currency row per code and a carrier named UPS, all under shopId, and
        /// returns the carrier's generated id. With no codes, only the shop and the carrier are
        /// added.
        /// </summary>
        private static long Carrier(long shopId, params string[] currencies)
        {
            Add(new Shop { ShopId = shopId, Name = "Shop " + shopId });
            Array.ForEach(currencies, c => Add(new Currency { ShopId = shopId, Code = c }));
            return Add(new Carrier { ShopId = shopId, Name = "UPS" }).CarrierId;
        }

        private static void Fault(Detail detail, Action call)
        {
            Assert.Equal(detail, Assert.Throws<FaultException<ShippingMethodFault>>(call).Detail.Detail);
        }

        /// <summary>
        /// Keeps the order in which the service returns methods, so any assertion on this string
        /// also checks ordering.
        /// </summary>
        private static string Names(GetShippingMethodsResponse response)
        {
            return string.Join(",", response.ShippingMethods.Select(m => m.Name));
        }

        /// <summary>
        /// Wraps the single price in a list because the request takes a list of prices. It returns
        /// the id the service assigns.
        /// </summary>
        private long Create(long shopId, long carrierId, string name, bool active, string currency)
        {
            var prices = new[] { new Price { CurrencyCode = currency, Price = 5 } }.ToList();
            return service.Create(new CreateShippingMethodRequest { ShopId = shopId, CarrierId = carrierId, Name = name, IsActive = active, Prices = prices }).ShippingMethodId;
        }

        [Fact]
        public void MaintainsAShippingMethod()
        {
            var carrierId = Carrier(1400, "USD");
            var id = Create(1400, carrierId, "Ground", true, "USD");
            // The update request leaves IsActive at false and sends no prices. The read below
            // shows the method inactive with its USD price still there, so Update sets IsActive
            // from the request but does not touch prices.
            service.Update(new UpdateShippingMethodRequest { ShippingMethodId = id, CarrierId = carrierId, Name = "Ground 2" });
            var method = service.Read(new GetShippingMethodRequest { ShippingMethodId = id }).ShippingMethod;
            Assert.Equal(("Ground 2", false, "USD"), (method.Name, method.IsActive, Assert.Single(method.Prices).CurrencyCode));

            // Shop 1449 was never seeded, carrier 9991400 does not exist, and EUR is not a
            // currency of shop 1400. Each case yields its own fault code.
            Fault(Detail.ShopNotFound, () => Create(1449, carrierId, "x", true, "USD"));
            Fault(Detail.CarrierNotFound, () => Create(1400, 9991400, "x", true, "USD"));
            Fault(Detail.CurrencyNotFound, () => Create(1400, carrierId, "x", true, "EUR"));
            service.Delete(new DeleteShippingMethodRequest { ShippingMethodId = id });
            // After Delete, both Read and Update raise ShippingMethodNotFound instead of returning
            // null.
            Fault(Detail.ShippingMethodNotFound, () => service.Read(new GetShippingMethodRequest { ShippingMethodId = id }));
            Fault(Detail.ShippingMethodNotFound, () => service.Update(new UpdateShippingMethodRequest { ShippingMethodId = id, CarrierId = carrierId, Name = "x" }));
        }

        [Fact]
        public void ReadsMethodsAllOrActiveInACurrency()
        {
            var ups = Carrier(1410, "USD", "EUR");
            var dhl = Add(new Carrier { ShopId = 1410, Name = "DHL" }).CarrierId;
            Create(1410, ups, "Ground", true, "USD");
            Create(1410, ups, "Express", false, "USD");
            Create(1410, dhl, "Parcel", true, "EUR");

            // ReadByShop includes the inactive Express. The expected order is by name, not by
            // insertion order (Ground, Express, Parcel).
            Assert.Equal("Express,Ground,Parcel", Names(service.ReadByShop(new GetShippingMethodsByShopRequest { ShopId = 1410 })));
            // Only Ground is both active and priced in USD. Express is inactive, and Parcel is
            // priced only in EUR.
            Assert.Equal("Ground", Names(service.ReadActiveByShopAndCurrency(new GetActiveShippingMethodsByShopAndCurrencyRequest { ShopId = 1410, CurrencyCode = "USD" })));
            Assert.Equal("Express,Ground", Names(service.ReadByCarrier(new GetShippingMethodsByCarrierRequest { CarrierId = ups })));
            Assert.Equal("Ground", Names(service.ReadActiveByCarrierAndCurrency(new GetActiveShippingMethodsByCarrierAndCurrencyRequest { CarrierId = ups, CurrencyCode = "USD" })));
            // The eShip listing returns the active methods of both carriers regardless of
            // currency, plus the eShip service names.
            var withEShip = service.ReadActiveShippingMethodsByShopWitheShip(new GetActiveShippingMethodsByShopWitheShipRequest { ShopId = 1410 });
            Assert.Equal("Ground,Parcel", string.Join(",", withEShip.ShippingMethods.Select(m => m.Name)));
            Assert.Contains("eShip Ground", withEShip.EShipServices);
        }

        [Fact]
        public void GetsSavesAndReadsAShipmentsLabels()
        {
            var shipmentId = Add(new Shipment { OrderId = 1420 }).ShipmentId;
            // The single label fetched for the shipment has a tracking number that contains the
            // shipment's order id 1420.
            var labels = service.GetShippingLabelFromeShip(new GeteShipLabelsByShipmentFromeShipRequest { ShipmentId = shipmentId, ServiceName = "eShip Ground" }).ShippingLabels;
            Assert.Contains("1420", Assert.Single(labels).TrackingNumber);

            var save = new SaveShipLabelsByShipmentRequest { ShipmentId = shipmentId, ShippingLabels = labels };
            service.SaveShippingLabelsByShipment(save);
            // Saving the same labels twice still leaves exactly one stored label, with the same id
            // and content, so a repeated save does not add rows.
            service.SaveShippingLabelsByShipment(save);
            var saved = Assert.Single(service.GetShippingLabelsByShipment(new GetShipLabelsByShipmentRequest { ShipmentId = shipmentId }).ShippingLabels);
            Assert.Equal((labels[0].LabelId, labels[0].Label), (saved.LabelId, saved.Label));
            // Reusing the request with a shipment id that does not exist makes the save fail with
            // ShipmentNotFound.
            save.ShipmentId = 9991420;
            Fault(Detail.ShipmentNotFound, () => service.SaveShippingLabelsByShipment(save));
        }
    }
}

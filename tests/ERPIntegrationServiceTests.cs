/*
 * Checks that ERPIntegrationService exports contacts, orders and products through ErpClient.
 * ErpClient writes one text file per destination system into ErpClient.ExportDirectory. Each test
 * seeds rows with TestDatabase.Add and calls the service with a list of destinations. It then
 * reads each written file back and compares it with the expected single line, whose field layout
 * differs per system.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ErpSystems;
using Telravex.Acs.Dal;
using Telravex.Acs.Services;
using Telravex.Acs.Services.Messages.ERPIntegrations;
using Xunit;
using static Telravex.Acs.Tests.TestDatabase;
using static Telravex.Acs.Services.Messages.ERPIntegrations.ERPDestination;

namespace Telravex.Acs.Tests
{
    public class ERPIntegrationServiceTests
    {
        private readonly ERPIntegrationService service = new ERPIntegrationService();

        /// <summary>
        /// ExportDirectory is static on ErpClient, so each test instance points it at a new
        /// temporary folder. A file left by another test therefore cannot satisfy or break a check.
        /// </summary>
        public ERPIntegrationServiceTests()
        {
            ErpClient.ExportDirectory = Path.Combine(Path.GetTempPath(), "acs-erp-" + Guid.NewGuid().ToString("N"));
        }

        /// <summary>
        /// Returns the trimmed text written for one system, or null when that system got no file. A
        /// null result is how the tests show a destination was skipped.
        /// </summary>
        private static string Exported(string system)
        {
            var file = Path.Combine(ErpClient.ExportDirectory, system + ".txt");
            return File.Exists(file) ? File.ReadAllText(file).TrimEnd() : null;
        }

        [Fact]
        public void ExportsAContactToEachDestinationThatTakesIt()
        {
            var id = Add(new Contact { ShopId = 1700, FirstName = "Ann", LastName = "Lee", Email = "ann@example.com" }).ContactId;
            // Gp is requested but must get no file, while Crm and Navision each get their own
            // layout of the same contact.
            service.CreateContact(new CreateContactRequest { ShopId = 1700, ContactId = id, ERPDestinations = new List<ERPDestination> { Crm, Navision, Gp } });
            Assert.Equal("contact contactid=" + id + "; firstname=Ann; lastname=Lee; emailaddress1=ann@example.com", Exported("Crm"));
            Assert.Equal("Customer No.=" + id + "; Name=Ann Lee; E-Mail=ann@example.com", Exported("Navision"));
            Assert.Null(Exported("Gp"));
        }

        [Fact]
        public void ExportsAnOrderWithItsLines()
        {
            var id = Add(new Order { ShopId = 1710, CustomerId = 17, CurrencyId = 1, OrderStatusId = 1 }).OrderId;
            Add(new OrderDetail { OrderId = id, ProductId = 5, Quantity = 2, Price = 3.5m });
            Add(new OrderDetail { OrderId = id, ProductId = 6, Quantity = 1, Price = 4m });
            service.CreateOrder(new CreateOrderRequest { ShopId = 1710, OrderId = id, ERPDestinations = new List<ERPDestination> { Navision } });
            // The amount 11.0 is the sum of the lines: 2 x 3.5 + 1 x 4.0 = 7.0 + 4.0.
            Assert.Equal("Sales Header No.=" + id + "; Sell-to Customer No.=17; Amount=11.0; Sales Lines=2 x 5 @ 3.5, 1 x 6 @ 4.0", Exported("Navision"));
        }

        [Fact]
        public void ExportsAProductOfTheShopOnly()
        {
            var id = Add(new Product { ShopId = 1720, Sku = "K-1720" }).ProductId;
            Add(new ProductTranslation { ProductId = id, Name = "Kettle" });
            Add(new ProductPrice { ProductId = id, CurrencyId = 1, Price = 20m });
            // Shop 1721 asks for a product of shop 1720, so nothing is written. The same request
            // from shop 1720 exports the SKU, the translated name and the price.
            service.CreateProduct(new CreateProductRequest { ShopId = 1721, ProductId = id, ERPDestinations = new List<ERPDestination> { Ax } });
            Assert.Null(Exported("Ax"));
            service.CreateProduct(new CreateProductRequest { ShopId = 1720, ProductId = id, ERPDestinations = new List<ERPDestination> { Ax } });
            Assert.Equal("InventTable ItemId=K-1720; ItemName=Kettle; Price=20.0", Exported("Ax"));
        }
    }
}

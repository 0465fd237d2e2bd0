/*
 * Tests ManufacturerService across three areas. The first is creating, renaming, reading and
 * toggling manufacturers whose names are unique within a shop. The second is a paged search that
 * ignores case. The third is a manufacturer's discounts, which can no longer be updated or deleted
 * once an order line refers to them. Manufacturer problems come back as
 * FaultException<ManufacturersFault>, and discount problems as FaultException<DiscountsFault>.
 */
using System.Linq;
using System.ServiceModel;
using Telravex.Acs.Dal;
using Telravex.Acs.Services;
using Telravex.Acs.Services.Messages.Discounts;
using Telravex.Acs.Services.Messages.Manufacturers;
using Xunit;

namespace Telravex.Acs.Tests
{
    public class ManufacturerServiceTests
    {
        private readonly ManufacturerService service = new ManufacturerService();

        /// <summary>
        /// Creates a manufacturer, active unless told otherwise, and returns its id.
        /// </summary>
        private long Create(long shopId, string name, bool active = true)
        {
            return service.CreateManufacturer(new CreateManufacturerRequest { Manufacturer = new Manufacturer { ShopId = shopId, Name = name, IsActive = active } }).ManufacturerId;
        }

        [Fact]
        public void MaintainsManufacturersAndRefusesDuplicateNames()
        {
            var acme = Create(650, "Acme");
            var bolt = Create(650, "Bolt");
            // A second 'Acme' in shop 650 fails with the Validation detail, while the same name in
            // shop 651 is allowed.
            Assert.Equal(ManufacturersFault.FaultDetail.Validation, Assert.Throws<FaultException<ManufacturersFault>>(() => Create(650, "Acme")).Detail.Detail);
            Create(651, "Acme");

            // The update takes the whole manufacturer, so ShopId and IsActive are sent again along
            // with the new name.
            service.UpdateManufacturer(new UpdateManufacturerRequest { Manufacturer = new Manufacturer { ManufacturerId = acme, ShopId = 650, Name = "Acme Tools", IsActive = true } });
            Assert.Equal("Acme Tools", service.ManufacturerReadById(new ManufacturerReadByIdRequest { ManufacturerId = acme }).Manufacturer.Name);
            // Renaming Bolt to the name Acme now holds is refused just like a duplicate create.
            Assert.Throws<FaultException<ManufacturersFault>>(() => service.UpdateManufacturer(new UpdateManufacturerRequest { Manufacturer = new Manufacturer { ManufacturerId = bolt, ShopId = 650, Name = "Acme Tools" } }));
            Assert.Equal(bolt, service.ManufacturerReadByName(new ManufacturerReadByNameRequest { ShopId = 650, Name = "Bolt" }).Manufacturer.ManufacturerId);

            // Bolt was created active, so one toggle makes it inactive: it stays in the full list
            // but leaves the active list.
            service.ToggleActiveManufacturer(new ToggleActiveManufacturerRequest { ManufacturerId = bolt });
            Assert.Equal(new[] { "Acme Tools", "Bolt" }, service.ManufacturerReadAll(new ManufacturerReadAllRequest { ShopId = 650 }).Manufacturers.Select(m => m.Name));
            Assert.Equal(new[] { "Acme Tools" }, service.ManufacturerReadAllActive(new ManufacturerReadAllActiveRequest { ShopId = 650 }).Manufacturers.Select(m => m.Name));
        }

        [Fact]
        public void SearchesAShopsManufacturersWithPaging()
        {
            Create(652, "Alpha Audio");
            Create(652, "Beta Audio");
            Create(652, "Gamma Video");

            // 'aUDIO' matches both Audio makers despite the case. With one row per page, page 2
            // holds the second match, Beta Audio, while TotalRowCount still counts both matches.
            var response = service.ManufacturerReadPagedBySearch(new ManufacturerReadPagedBySearchRequest { ShopId = 652, SearchTerm = "aUDIO", PageNumber = 2, RowsPerPage = 1 });
            Assert.Equal(2, response.TotalRowCount);
            Assert.Equal("Beta Audio", Assert.Single(response.Manufacturers).Name);
        }

        [Fact]
        public void MaintainsAManufacturersDiscountsUntilOneIsInUse()
        {
            var maker = Create(653, "Discounted");
            // The discount is created through the manufacturer, and ManufacturerReadAllDiscounts
            // later finds it by the manufacturer id.
            var id = service.ManufacturerCreateDiscount(new ManufacturerCreateDiscountRequest { ManufacturerId = maker, Discount = new Discount { ShopId = 653, Name = "Spring", Amount = 5 } }).DiscountId;
            var discount = service.ManufacturerGetDiscountById(new ManufacturerGetDiscountByIdRequest { DiscountId = id }).Discount;
            // The read-back copy is changed from 5 to 8 and sent with the manufacturer id.
            discount.Amount = 8;
            service.ManufacturerUpdateDiscount(new ManufacturerUpdateDiscountRequest { ManufacturerId = maker, Discount = discount });
            Assert.Equal(8, service.ManufacturerReadAllDiscounts(new ManufacturerReadAllDiscountsRequest { ManufacturerId = maker }).Discounts.Single().Amount);

            // This order line refers to the discount and is written straight to the data context.
            using (var db = new TelravexCommerceServerDataContext())
            {
                db.OrderDetails.Add(new OrderDetail { DiscountId = id });
                db.SubmitChanges();
            }
            // From here on, the update fails with DiscountInUse, and the delete also throws a
            // DiscountsFault.
            var fault = Assert.Throws<FaultException<DiscountsFault>>(() => service.ManufacturerUpdateDiscount(new ManufacturerUpdateDiscountRequest { ManufacturerId = maker, Discount = discount }));
            Assert.Equal(DiscountsFault.FaultDetail.DiscountInUse, fault.Detail.Detail);
            Assert.Throws<FaultException<DiscountsFault>>(() => service.ManufacturerDeleteDiscount(new ManufacturerDeleteDiscountRequest { DiscountId = id }));

            // No order line uses this discount, so it can still be deleted, after which only the
            // discount in use is listed.
            var unused = service.ManufacturerCreateDiscount(new ManufacturerCreateDiscountRequest { ManufacturerId = maker, Discount = new Discount { ShopId = 653, Name = "Once" } }).DiscountId;
            service.ManufacturerDeleteDiscount(new ManufacturerDeleteDiscountRequest { DiscountId = unused });
            Assert.Equal(id, service.ManufacturerReadAllDiscounts(new ManufacturerReadAllDiscountsRequest { ManufacturerId = maker }).Discounts.Single().DiscountId);
        }
    }
}
